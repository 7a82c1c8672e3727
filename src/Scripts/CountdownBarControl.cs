/*
 * Drives a timer bar whose fill drains linearly to zero over a given time, and fades the bar's
 * group in and out. The running tween is kept in currentTween so it can be paused, resumed or
 * killed. When it finishes, the static OnCompleteAction is raised for any subscriber.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using DG.Tweening;
using DG.Tweening.Plugins;
using System;

public class CountdownBarControl : MonoBehaviour {

	public CanvasGroup mainGroup;
	public Image timerImage;
    /// <summary>
    /// Static, so a subscriber needs no reference to the bar; Gameplay hooks game over here.
    /// </summary>
    public static Action OnCompleteAction;

    Tween currentTween;

	public void FadeObject (bool value)
	{
	    mainGroup.DOFade(value ? 1 : 0, 0.3f).Play();
	}

	public void StartCountdown (float time)
	{   
        currentTween = timerImage.DOFillAmount(0f, time).OnComplete(OnCompleteCountdown).SetEase(Ease.Linear).Play();
	}

    void OnCompleteCountdown()
    {
        // Cleared before the callback, so a later PauseTween does nothing to a finished tween.
        currentTween = null;
        if (OnCompleteAction != null)
        {
            OnCompleteAction();
        }
    }

    public void PauseTween(bool value)
    {
        if (currentTween == null)
        {
            return;
        }
        if(value)
        {
            currentTween.Pause();
        } else
        {
            currentTween.Play();
        }
    }

    public void EndCountdown()
    {
        if(currentTween != null)
        {
            // Killing without completing skips OnCompleteCountdown, so ending early does not raise
            // OnCompleteAction.
            currentTween.Kill();
        }
        // Refills the bar for the next round, whether or not a countdown was running.
        timerImage.DOFillAmount(1f, 0.25f).Play();
        FadeObject(false);
    }
}
