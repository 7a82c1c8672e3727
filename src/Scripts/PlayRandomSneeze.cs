/*
 * Plays sneeze clips and reaction clips on two separate AudioSources, reached through the static
 * Instance set in Awake.
 */
using UnityEngine;

public class PlayRandomSneeze : MonoBehaviour 
{
	public AudioSource source;
	public AudioSource reactionSource;
	public AudioClip[] clips;
	public AudioClip[] hitClip;
	public AudioClip[] avoidClip;
	public AudioClip[] mlgClips;

	int lastRandom = -1;

	public static PlayRandomSneeze Instance;

	void Awake()
	{
		Instance = this;
	}

	public void PlayRandomSneezeClip()
	{
		// Stops the current clip so the new one starts at once.
		if(source.isPlaying)
		{
			source.Stop();
		}

		var random = Random.Range(0, clips.Length);

		// Avoids repeating the last clip: a repeat becomes 1 if it was 0, otherwise 0. For
		// example, picking 3 twice plays 3 and then 0.
		if(lastRandom == random)
		{
			if(lastRandom == 0)
			{
				random = 1;
			} else
			{
				random = 0;
			}
		}

		lastRandom= random;

		source.clip = clips[random];
		source.Play();

	}

	public void PlayReactionClip(bool hit)
	{
		AudioClip reaction;

		if(hit)
		{
			// A hit and a miss each draw from their own clip list.
			reaction = hitClip[Random.Range(0, hitClip.Length)];
		} else
		{
			reaction = avoidClip[Random.Range(0, avoidClip.Length)];
		}

		reactionSource.clip = reaction;
		reactionSource.Play();
	}

	void PlayScoreClip ()
	{
		
	}
}
