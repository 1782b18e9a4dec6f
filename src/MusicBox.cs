/*
 * Loads the first path's file into the attached AudioSource and, once the clip is ready, plays it
 * again each time it stops.
 */
using UnityEngine;

public class MusicBox : MonoBehaviour
{
	public string[] paths;
	private AudioSource source;
	
	// Use this for initialization
	void Start ()
	{
		if(paths != null && paths.Length > 0)
		{
			WWW www = new WWW("file://" + paths[0]);
			AudioClip audio = www.audioClip;
			source = this.GetComponent<AudioSource>();
			source.clip = audio;
			// A pan level of 0 plays the clip as 2D sound, whatever the listener's position.
			source.panLevel = 0;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!this.audio.isPlaying && this.audio.clip != null && this.audio.clip.isReadyToPlay)
		{
			this.audio.Play();
		}
	}
}
