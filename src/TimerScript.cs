/*
 * Counts level time while the crash screen is hidden, cycles the music tracks, and shows the
 * tutorial for two seconds before restarting the count.
 */
using UnityEngine;
using System.Collections;

public class TimerScript : MonoBehaviour {

	public static float lvlTimer;
	public static float time_warp;

	public GameObject crashed;
	public GameObject tutorial;
	public AudioSource music;
	public AudioClip[] tracks;

	public void Start(){
		Go();
	}

	public void Go(){
		Debug.Log("Go!");
		lvlTimer = 0;
	}

	public void Update(){
		if( !crashed.activeSelf ){ lvlTimer += Time.deltaTime; }
	}

	public void Music_Next(){
		// Wraps from the last track to the first. A clip that is not in tracks gives index -1, so
		// the first track plays.
		music.clip = tracks[(System.Array.IndexOf(tracks, music.clip) + 1) % tracks.Length];
		music.Play();
	}

	public IEnumerator New_Tutorial(){
		tutorial.SetActive(true);
		Debug.Log("Tutorial");
		yield return new WaitForSeconds(2);
		tutorial.SetActive(false);
		Go();
	}
}
