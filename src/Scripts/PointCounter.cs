/*
 * Holds the score, exposed through the static Instance, and writes every change into the text
 * label.
 */
using UnityEngine;
using TMPro;

public class PointCounter : MonoBehaviour {

	public TextMeshProUGUI textTarget;
	/// <summary>
	/// ParticleThrower reads this to scale the timer and tween speeds.
	/// </summary>
	[HideInInspector] public int currentScore = 0;

	public static PointCounter Instance;

	void Awake () 
	{
		Instance = this;
	}
	
	public void AddPoint()
	{
		currentScore++;
		textTarget.text = currentScore.ToString();
	}

	public void ResetPoints()
	{
		currentScore = 0;
		textTarget.text = currentScore.ToString();
	}
}
