/*
 * Keeps one music source alive across scene loads. On loading build index 1, it starts the music
 * if silent, then stops it while the UI3 exit canvas is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class bgMusic : MonoBehaviour {

	private AudioSource aud;
	private bool ready;
	private Canvas canv;

	private void Start () {
		DontDestroyOnLoad (this.gameObject);
		aud = GetComponent<AudioSource> ();
	}
	
	private void Update () {
		if (ready && canv.enabled) {
			aud.Stop ();
		}
	}

	private void OnLevelWasLoaded(){
		if (SceneManager.GetActiveScene ().buildIndex == 1) {
			ready = true;
			canv = GameObject.Find("UI3").GetComponent<Canvas>();
			if (!aud.isPlaying) {
				aud.Play ();
			}
		}
	}

}
