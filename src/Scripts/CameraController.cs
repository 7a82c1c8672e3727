/*
 * Wraps the attached Camera in two tweens: one slides it to height zero and one changes its
 * orthographic size.
 */
using UnityEngine;
using DG.Tweening;

public class CameraController : MonoBehaviour {

	Camera myCam;
	
	void Awake () {
		myCam = GetComponent<Camera>();
	}

	public void InitializeCamera(float time)
	{
		myCam.transform.DOMoveY(0, time).Play();
	}

	public void SetCameraDistance(float value, float time)
	{
		myCam.DOOrthoSize(value, time).Play();
	}
}
