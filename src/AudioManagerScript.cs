/*
 * A single shared instance finds the object tagged "audio" on first use, caches its ItselfAudio
 * and forwards play and stop to it.
 */
using UnityEngine;

public class AudioManagerScript  {

	private AudioManagerScript()
	{		
		mainAudioScript = GameObject.FindGameObjectWithTag ("audio").GetComponent<ItselfAudio> ();
	}
	static AudioManagerScript am = new AudioManagerScript ();
	public static AudioManagerScript getInstance(){
		return am;
	}

	public ItselfAudio mainAudioScript ;

	public float play(string str){
		return mainAudioScript.play (str);
	}
	public void stop(){
		mainAudioScript.stop ();
	}

}
