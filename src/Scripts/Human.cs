/*
 * Plays one human's sneeze animation through Animator triggers and records the first particle hit
 * on it. currentAction is a one-shot callback set by Gameplay or ParticleThrower.
 * CallCurrentAction runs it and clears it, so each action set fires at most once.
 */
using UnityEngine;

public class Human : MonoBehaviour {

	bool isCurrentlyPlayer = false;
	public Transform particleOrigin;
	Animator myAnimator;
	public HumanCreator creator;
	public GameObject mlgGlasses;
	bool gotHit;

	public System.Action currentAction;

	public void ChangeToMLG(bool value)
	{
		mlgGlasses.SetActive(value);
	}

	void Awake()
	{
		myAnimator = GetComponent<Animator>();

		// Reads the static switch at creation, so humans spawned later match the current setting.
		ChangeToMLG(SwitchToMLG.MLGEnabled);
	}

	public void SelectOutfit()
	{
		creator.CreateCharacter();
	}

	public void PrepareSneeze()
	{
		myAnimator.SetTrigger("SneezeStart");
	}

	public void LaunchSneeze()
	{
		myAnimator.SetTrigger("SneezeLaunch");
	}

	public void CancelSneeze()
	{
		myAnimator.SetTrigger("SneezeCancel");
	}

	public void SneezeSound()
	{
		PlayRandomSneeze.Instance.PlayRandomSneezeClip();
	}

	public void CallCurrentAction ()
	{
		if(currentAction != null)
		{
			currentAction();
			currentAction = null;
		}
	}
	
	void OnParticleCollision (GameObject other)
	{
		// Only the first collision counts. It sets Gameplay.gotHitNow, adds a point and plays the
		// hit reaction.
		if(gotHit)
		{
			return;
		}
		gotHit = true;
		Gameplay.gotHitNow = true;
		// The layer is changed one second after the hit.
		Invoke("DelayedChange", 1f);
		PointCounter.Instance.AddPoint();
		PlayRandomSneeze.Instance.PlayReactionClip(true);
	}

	void DelayedChange ()
	{
		int oldHumanLayer = 8;
		gameObject.layer = oldHumanLayer;
	}
}
