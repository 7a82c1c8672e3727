/*
 * Runs the two-step aim of a sneeze. An arrow sweeps between minShootAngle and maxShootAngle until
 * a click fixes the angle, then a power bar pulses until a second click fixes the particle speed.
 * Update passes a click to CurrentHandler only while isSneezing is set, and clears the handler so
 * each stage takes one click. The shared countdown is paused during each stage's fades and resumed
 * when input opens. After power is set, the current human's launch animation is triggered, and its
 * pending action plays the particles and raises OnSneezeComplete.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Plugins;

public class ParticleThrower : MonoBehaviour {

	bool isSneezing;
	Transform particleTransform;

	public ParticleSystem particles;

	public Transform powerTransform;
	public CanvasGroup powerCanvas;
	public Image powerImage;

	public CountdownBarControl countdownBar;

	public Image angleImage;
	public Image anglePointerImage;

	public float minRotation = 0;
	public float tweenTime = 0.4f;
	public float maxRotation = 90f;
	public float powerFillTime = 0.3f;
	public float particleMinSpeed = 3f;
	public float particleMaxSpeed = 12f;

	public float minShootAngle = 15f;
	public float maxShootAngle = 90f;

	Tween currentTween;

	System.Action CurrentSneezingSucceeded;
	System.Action CurrentSneezingFailed;
	System.Action CurrentHandler;

	/// <summary>
	/// Gameplay subscribes here to start waiting for a hit.
	/// </summary>
	public System.Action OnSneezeComplete;
	public System.Action OnSneezeFailed;

	void Awake()
	{
		particleTransform = particles.transform;

		powerImage.fillAmount = 0f;
		// Both arrows begin at the lowest shooting angle.
		powerTransform.rotation = Quaternion.Euler(Vector3.forward * minShootAngle);
		particleTransform.rotation = Quaternion.Euler(Vector3.forward * minShootAngle);
	}

	void Start()
	{
	}

	[ContextMenu("Test Sneeze")]
	public void TestSneezing()
	{
		Invoke("BeginSneezing", 2f);
	}

	public void BeginSneezing()
	{
		FadeInAngleStuff();
		countdownBar.FadeObject(true);
	}

	void FadeInAngleStuff()
	{
		angleImage.DOFade(1, 0.3f).Play();
		anglePointerImage.DOFade(1, 0.3f).SetDelay(0.1f).OnComplete(BeginSneezingRotation).Play(); 
	}

	void BeginSneezingRotation()
	{
		particleTransform.rotation = Quaternion.Euler(Vector3.forward * minShootAngle);

		// The countdown is max(3, 12 - score/2): a score of 4 gives 10 seconds, and any score of
		// 18 or more gives 3.
		countdownBar.StartCountdown(Mathf.Max(3f, 12f - PointCounter.Instance.currentScore/2f));

		// The modifier is clamp(2 - score/5, 1, 2): a score of 0 gives 2 and a score of 5 or more
		// gives 1, so the sweep speeds up from 0.8 to 0.4 seconds.
		float mod = Mathf.Clamp(2f - PointCounter.Instance.currentScore / 5f, 1, 2);

		currentTween = particleTransform.DORotate(new Vector3(0, 0, maxShootAngle), tweenTime * mod).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).Play();
		isSneezing = true;

		CurrentSneezingSucceeded = SucceedSneezingRotation;
		CurrentSneezingFailed = FailedSneezingRotation;
		CurrentHandler = SneezingRotationHandler;
	}

	void SucceedSneezingRotation (){}
	void FailedSneezingRotation () {}
	
	void SneezingRotationHandler()
	{
		// Killing the sweep leaves the arrow at the clicked angle.
		currentTween.Kill();
		countdownBar.PauseTween(true);
		anglePointerImage.DOFade(0, 0.2f).Play();
		angleImage.DOFade(0, 0.2f).SetDelay(0.1f).OnComplete(
		()=>{
			isSneezing = false;
			BeginSneezingPower();
		}).Play();
	}

	void BeginSneezingPower()
	{
		// The power arrow copies the chosen angle.
		powerTransform.rotation = particleTransform.rotation;
		powerImage.fillAmount = 0f;
		powerCanvas.DOFade(1f, 0.5f).SetEase(Ease.OutSine).OnComplete(SetupSneezePowerCallbacks).Play();
	}

	void SetupSneezePowerCallbacks()
	{
		isSneezing = true;
		countdownBar.PauseTween(false);
		float mod = Mathf.Clamp(2f - PointCounter.Instance.currentScore / 5f, 1, 2);
		// The tween aims past 1, but Image clamps fillAmount to 1, so the bar holds full near the
		// top of each swing.
		currentTween = powerImage.DOFillAmount(1.4f, powerFillTime * mod).SetEase(Ease.InSine).SetLoops(-1, LoopType.Yoyo).Play();
		CurrentSneezingSucceeded = SucceededSneezingPower;
		CurrentSneezingFailed = FailedSneezingPower;
		CurrentHandler = SneezingPowerHandler;
	}

	void SucceededSneezingPower()
	{
	}

	void FailedSneezingPower()
	{
	}

	void SneezingPowerHandler()
	{
		if(particles.isPlaying)
			return;

		countdownBar.PauseTween(true);

		float fillAmount = powerImage.fillAmount;
		ParticleSystem.MainModule mainModule = particles.main;
		// Maps the fill onto the speed range: a fill of 0.5 gives 0.5 × 9 + 3 = 7.5.
		mainModule.startSpeed = fillAmount * (particleMaxSpeed - particleMinSpeed) + particleMinSpeed;
		isSneezing = false;
		currentTween.Kill();
		// Set before the trigger, so the action is already in place when Human.CallCurrentAction
		// runs it.
		Gameplay.currentHuman.currentAction = LaunchSneeze;
		Gameplay.currentHuman.LaunchSneeze();
	}

	public void StopAll()
	{
		// Clearing the handler stops any further click from acting.
		CurrentHandler = null;
		anglePointerImage.DOFade(0, 0.2f).Play();
		angleImage.DOFade(0, 0.2f).SetDelay(0.1f).Play();
		ResetElements();
		currentTween.Kill();
	}

	public void LaunchSneeze()
	{
		particles.Play();
		ResetElements();
		if(OnSneezeComplete != null)
		{
			OnSneezeComplete();
		}
	}

	void ResetElements()
	{
		// The values reset only after the canvas has faded out.
		powerCanvas.DOFade(0f, 0.2f).OnComplete(
		()=>{
			powerImage.fillAmount = 0f;
			powerTransform.rotation = Quaternion.Euler(Vector3.forward * minShootAngle);
			particleTransform.rotation = Quaternion.Euler(Vector3.forward * minShootAngle);
		}).Play();
	}

	public void SneezingSuccedeed()
	{
	}

	public void ResetTimer()
	{
		countdownBar.EndCountdown();
	}

	void Update () 
	{
		if(!isSneezing)
		return;

		// Only the frame of a left-button press counts.
		if(!Input.GetMouseButtonDown(0))
			return;

		if(CurrentHandler != null)
		{
			CurrentHandler();
			CurrentHandler = null;
		}
	}
}
