/*
 * Runs the game loop. The current human sneezes, ParticleThrower handles aiming and power, and a
 * hit moves play on to the next human. Spawning a human places it a random distance ahead, zooms
 * the camera and scrolls the ground and background. When the ground tween ends, the next sneeze
 * starts and the ground wraps back. After a launch, a coroutine waits up to maxWaitDelay seconds
 * for the static gotHitNow flag set by Human. A hit advances play; a timeout or an expired
 * countdown ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Gameplay : MonoBehaviour {

	public CameraController camControl;
	public ParticleThrower thrower;
	public UIController mainUI;
	
	public Transform masterObject;
	public Transform groundTarget;
	public Transform characterTarget;
	public Transform backgroundTarget;
	public Transform cloudsTarget;

	public float backgroundResetValue = 53f;
	public float clourdResetValue = 60f;
	public int testDistance = 2;

	float currentDistance;
	public float tweenTime = 1f;
	public int tileWidth = 5;
	public int segmentLength = 15;

	public GameObject humanPrefab;
	public Human startHuman;
	Human currentTarget;
	float currentSepDistance;
	public static bool gotHitNow;
	bool alreadyBegan;

	float oldSpawnDistance;
	public float minSpawnDistance = 7f;
	public float maxSpawnDistance = 15f;
	public float maxWaitDelay = 3f;

	Human previousHuman;

	void Awake()
	{
		// currentHuman is static, so ParticleThrower reaches it through the type; it starts as the
		// scene's first human.
		currentHuman = startHuman;
	}

	void OnEnable()
	{
		thrower.OnSneezeComplete += WaitForEnemyHit;
        CountdownBarControl.OnCompleteAction += StopAllAndGameOver;
	} 

	void OnDisable()
	{
		thrower.OnSneezeComplete -= WaitForEnemyHit;
        CountdownBarControl.OnCompleteAction -= StopAllAndGameOver;
    }

	public void InitializeGame()
	{
		// The first call spawns a target and lowers the camera. Later calls, on restart, only
		// begin a new sneeze.
		if(!alreadyBegan)
		{
			SpawnNextHuman();
			camControl.InitializeCamera(0.6f);
			alreadyBegan = true;
		} else
		{
			PrepareSneeze();
		}
	}

	[ContextMenu("Move tiles")]
	public void DelayTestMove()
	{
		Invoke("TestMove", 2f);
	}

	public void TestMove()
	{
		MoveTerrain(70);
	}

	public void MoveTerrain(float distance)
	{
		currentDistance += distance;
		
		// Parenting the characters to the ground makes them scroll with it; CheckIfCanResetFloor
		// puts them back under masterObject.
		characterTarget.parent = groundTarget;

		// The target x is minus (current |x| plus distance), and the duration scales with
		// distance: with tweenTime 1, a distance of 10 takes 10 seconds. The background covers a
		// quarter of the distance in the same time.
		groundTarget.DOLocalMoveX(-(Mathf.Abs(groundTarget.position.x) + distance), tweenTime * distance).SetEase(Ease.InOutSine).OnComplete(CheckIfCanResetFloor).Play();
		backgroundTarget.DOLocalMoveX(-(Mathf.Abs(backgroundTarget.position.x) + distance/4f), tweenTime * distance).SetEase(Ease.InOutSine).OnComplete(CheckIfCanResetBG).Play();

	}

	void CheckIfCanResetFloor()
	{
		// Finishing the scroll is what triggers the next sneeze.
		PrepareSneeze();

		characterTarget.parent = masterObject;

		if(previousHuman != null)
		{
			Destroy(previousHuman.gameObject);
		}

		// Wraps the ground after a full segment. With 15 tiles of width 5 the limit is 75, so a
		// total of 80 puts the ground at -5 and keeps 5.
		if(currentDistance >= segmentLength * tileWidth)
		{
			
			float restValue = currentDistance - (segmentLength * tileWidth);
			
			groundTarget.localPosition = new Vector3(-restValue, 0, 0);

			currentDistance = restValue;
		}
	}

	void CheckIfCanResetBG ()
	{
		// With a reset value of 53, a background at x -60 jumps to -7.
		if(Mathf.Abs(backgroundTarget.position.x) >= backgroundResetValue)
		{
			float restValueBG = Mathf.Abs(backgroundTarget.position.x) - backgroundResetValue;
			backgroundTarget.position = new Vector3(-restValueBG, 0, 0);
		}
	}

	void PrepareSneeze()
	{
		currentHuman.currentAction = SetupParticleThrower;
		currentHuman.PrepareSneeze();
	}

	void SetupParticleThrower()
	{
		thrower.transform.position = currentHuman.particleOrigin.position;
		thrower.BeginSneezing();
	}

	void WaitForEnemyHit()
	{
		StartCoroutine(WaitingGame());
	}

	IEnumerator WaitingGame()
	{
		// Skips a frame before counting begins.
		yield return null;

		float counter = 0f;

		while(counter < maxWaitDelay)
		{
			yield return null;

			counter += Time.deltaTime;
			
			// On a hit, the countdown is ended, play waits 2 seconds and then advances. The flag
			// is cleared so the next wait starts fresh.
			if(gotHitNow)
			{
				thrower.ResetTimer();
				yield return new WaitForSeconds(2f);
				MoveOn();
				gotHitNow = false;
				yield break;
			}
		}
		// Reached only when maxWaitDelay passes with no hit.
		GameOver();
	}

	void MoveOn()
	{
		// The old human is kept so CheckIfCanResetFloor can destroy it after the next scroll.
		previousHuman = currentHuman;
		currentHuman = currentTarget;
		SpawnNextHuman();
	}

    public void StopAllAndGameOver()
    {
        currentHuman.CancelSneeze();
        thrower.StopAll();
        GameOver();
    }

	void GameOver()
	{
		thrower.ResetTimer();
		PlayRandomSneeze.Instance.PlayReactionClip(false);
		Invoke("ShowMenuDelay", 1.8f);
	}

	void ShowMenuDelay()
	{
		mainUI.PlayGameOver();
	}

	public void SpawnNextHuman()
	{
		float randomDistance = Random.Range(minSpawnDistance, maxSpawnDistance);
	
		Vector3 newHumanPos = currentHuman.transform.position + Vector3.right * randomDistance;
		
		GameObject newHuman = Instantiate(humanPrefab, newHumanPos, Quaternion.identity);
		
		newHuman.transform.parent = characterTarget;
		currentTarget = newHuman.GetComponent<Human>();
		currentTarget.SelectOutfit();

		camControl.SetCameraDistance(randomDistance/2, 0.3f);

		// Scrolls half the new gap plus half the previous one; for example, gaps of 10 then 12
		// scroll 11.
		MoveTerrain(randomDistance/2 + oldSpawnDistance/2);
		
		oldSpawnDistance = randomDistance;
	}

	public static Human currentHuman = null;
}
