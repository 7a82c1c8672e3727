/*
 * Restarts the music player with one of two songs, chosen by the flag.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour {

	public AudioSource songPlayer;
	public AudioClip basicSong;
	public AudioClip mlgSong;

	public void SwitchToMLG (bool value)
	{
		songPlayer.Stop();
		if(value) {
			songPlayer.clip = mlgSong;
		} else {
			songPlayer.clip = basicSong;
		}
		songPlayer.Play();
	}
}
