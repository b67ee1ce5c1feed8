/*
 * Loads clips by name from Resources/sound into one AudioSource, plays them and returns each
 * clip's length in seconds.
 */
using UnityEngine;

public class ItselfAudio : MonoBehaviour{
	public AudioSource audioSource;
	void Start () {
		DontDestroyOnLoad (this);
	}
	
	public float play(string str){
		audioSource.clip = Resources.Load ("sound/" + str) as AudioClip;
		audioSource.Play ();
		return audioSource.clip.length;
	}

	public void stop(){
		audioSource.Stop ();
		audioSource.clip = null;
	}
}
