/*
 * Runs the start menu. Play is attached to the play button only while this behaviour is enabled;
 * it locks the button, resets the score, fades the menu out and deactivates it, and starts the
 * game. PlayGameOver shows the menu again and unlocks the button once it has faded in.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIController : MonoBehaviour {

	public Gameplay gameplay;
	public Button playButton;
	public CanvasGroup menuGroup;

	void OnEnable()
	{
		playButton.onClick.AddListener(Play);
	}

	void OnDisable()
	{
		playButton.onClick.RemoveListener(Play);
	}

	void Play ()
	{
		playButton.interactable = false;
		PointCounter.Instance.ResetPoints();
		menuGroup.DOFade(0f, 0.5f).OnComplete(
		()=> 
		{
			menuGroup.gameObject.SetActive(false);
		}).Play();
		gameplay.InitializeGame();
	}

	public void PlayGameOver ()
	{
		menuGroup.gameObject.SetActive(true);
		menuGroup.DOFade(1f, 0.5f).OnComplete(
		()=> 
		{
			playButton.interactable = true;
		}).Play();
	}
}
