using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the background music, and the end-of-round sound in its place.
/// </summary>
public class SoundManager : MonoBehaviour {

	public static SoundManager instance;

	public AudioSource bgm;
	public AudioSource endSound;

	// Use this for initialization
	void Start () {
		instance = this;

		PlayBGM();
	}

	public void PlayBGM () {
		bgm.Play();
	}

	public void PlayEndSound () {
		bgm.Stop();
		endSound.Play();
	}
}
