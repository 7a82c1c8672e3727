/*
 * Fades the help panel in or out when the toggle changes. The toggle stays non-interactive until
 * the 0.7-second fade ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HelpToggle : MonoBehaviour {

	public Toggle helpToggle;
	public CanvasGroup helpGroup;

	void OnEnable()
	{
		helpToggle.onValueChanged.AddListener(OnToggleSwitch);
	}

	void OnDisable()
	{
		helpToggle.onValueChanged.RemoveListener(OnToggleSwitch);
	}

	void OnToggleSwitch (bool value)
	{
		helpToggle.interactable = false;
		if(value)
		{
			// The panel is activated before fading in and deactivated only after fading out.
			helpGroup.gameObject.SetActive(true);
			helpGroup.DOFade(1f, 0.7f).OnComplete(
			()=> 
			{
				helpToggle.interactable = true;
			}).Play();
		} else
		{
			helpGroup.DOFade(0f, 0.7f).OnComplete(
			()=> 
			{
				helpToggle.interactable = true;
				helpGroup.gameObject.SetActive(false);
			}).Play();
		}
	}
}
