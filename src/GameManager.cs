/*
 * Runs a timed round: the first input starts two spawn loops and one delayed special fish, and the
 * timer counts down from 30 seconds. Once time is up and no Fish-tagged object remains, game-over
 * overlays appear, and the next input records the high score and switches to the results canvas.
 * Fish, Bomb and Bowl find this component by object name and read or change its public paused,
 * time and score fields. Its public methods cover pause, credits, replay, exit, ads and an
 * external page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour {

	public GameObject pFish, pBomb, pSpecial;
	/// <summary>
	/// sr holds the fish prefab's world size and BottomLeft the view's bottom-left corner at depth
	/// 10; the spawners reuse TopRight and scale as scratch values.
	/// </summary>
	private Vector3 sr, BottomLeft, TopRight, scale;
	private Sprite[] sprites;
	private Camera cam;
	private Text Timer, Score, GOScore, GOBest;
	private GameObject pauseButton, pausePanel, GO;

	/// <summary>
	/// started is set after the first input, over once time reaches zero, nextScene after the
	/// game-over delay, past once results are shown, and cred while credits are visible.
	/// </summary>
	public bool started, over, paused, ts, nextScene, cred, past;
	public int difficulty;
	public int score;
	public float time;

	private AudioSource[] aud;
	private int gameplayCounter;

	// Use this for initialization
	private void Start () {
		started = over = paused = nextScene = cred = past = false;
		time = 30;
		score = 0;
		ts = Input.touchSupported;
		cam = Camera.main;
		sr = pFish.GetComponent<SpriteRenderer>().bounds.size;
		aud = GetComponents<AudioSource>();

		pauseButton = GameObject.Find ("Pause");
		pausePanel = GameObject.Find ("PausePanel");
		pausePanel.GetComponent<Image> ().enabled = false;
		GO = GameObject.Find ("GO");
		GO.GetComponent<Image>().enabled = false;
		GOScore = GameObject.Find ("EndScore").GetComponent<Text>();
		GOBest = GameObject.Find ("HS").GetComponent<Text>();

		GameObject.Find ("UI").GetComponent<Canvas>().enabled = true;
		GameObject.Find ("UI2").GetComponent<Canvas> ().enabled = false;
		GameObject.Find ("UI3").GetComponent<Canvas> ().enabled = false;

		// All sprites under Resources/fish; startSpawn picks from them on every spawn, so at least
		// one must exist.
		sprites = Resources.LoadAll<Sprite>("fish");
		Timer = GameObject.Find("Timer").GetComponent<Text>();
		Timer.enabled = true;
		Score = GameObject.Find("Score").GetComponent<Text>();
		Score.enabled = true;
		BottomLeft = Camera.main.ViewportToWorldPoint (new Vector3 (0, 0, 10f));
		gameplayCounter = PlayerPrefs.GetInt ("gameplay");
	}
	
	// Update is called once per frame
	private void Update () {
		if(!nextScene){
			// Clamping to zero keeps the display from going negative after a bomb penalty pushes
			// time below zero.
			if (time <= 0) {
				over = true;
				time = 0;
			}
			Timer.text = time.ToString ("F1") + "s";
			Score.text = "" + score;

			// timeScale is reapplied every frame from paused, so Pause only has to flip the flag;
			// at 0, Time.deltaTime and WaitForSeconds also stop.
			if (paused) {
				Time.timeScale = 0;
			} else {
				Time.timeScale = 1;
			}

			if (!started && Input.anyKeyDown) {
				started = true;
				GameObject.Find ("Start").GetComponent<Image> ().enabled = false;
				// Two concurrent loops each wait 0.07 s between spawns, which doubles the spawn
				// rate.
				StartCoroutine("startSpawn");
				StartCoroutine("startSpawn");
				// The special fish appears once, at a random moment between 5 seconds and the
				// remaining time, which is 30 at the start.
				Invoke ("Special", UnityEngine.Random.Range(5f, time));
			}

			if (started && !over) {
				time -= Time.deltaTime;
			}

			// The round ends only after the last Fish-tagged object is gone, so fish still in
			// flight can be scored.
			if (!nextScene && over && GameObject.FindGameObjectsWithTag ("Fish").Length == 0) {
				StartCoroutine ("endGame");
			}
		}else if(!past && nextScene && Input.anyKey){
			NextScene();
		}
		if (cred) {
			if (Input.anyKey){
				Cred();
			}
		}
	}

	private void NextScene(){
		past = true;
		GOScore.text = "" + score;
		// The high score is saved only when it is beaten, and the displayed best is read back
		// afterward so it includes this round.
		if (score > PlayerPrefs.GetInt ("highScore", 0)) {
			PlayerPrefs.SetInt("highScore", score);
			PlayerPrefs.Save();
		}
		GOBest.text = "" + PlayerPrefs.GetInt("highScore", 0);
		Destroy (GameObject.Find ("Bowl"));
		Destroy (GameObject.Find ("BG"));
		GameObject.Find ("UI").GetComponent<Canvas>().enabled = false;
		GameObject.Find ("UI2").GetComponent<Canvas> ().enabled = true;
	}

	/// <summary>
	/// Waits one second, shows the game-over overlays and removes the pause button, then after
	/// another second sets nextScene so Update accepts input for the results.
	/// </summary>
	private IEnumerator endGame(){
		yield return new WaitForSeconds (1);
		pausePanel.GetComponent<Image> ().enabled = true;
		GO.GetComponent<Image>().enabled = true;
		Destroy (pauseButton);
		yield return new WaitForSeconds (1);
		nextScene = true;
	}

	private IEnumerator startSpawn(){
		while (!over) {
			// i in [0,10) picks the spawn: below 2.5 a small fish (25%), below 6 a medium one
			// (35%), otherwise a large one (40%). Values of i up to 6.1 also add a bomb, about 1%
			// of spawns.
			float i = UnityEngine.Random.Range (0f, 10f);
			pFish.GetComponent<SpriteRenderer>().sprite = sprites[(int)UnityEngine.Random.Range(0f,sprites.Length)];
			if (i < 2.5) {
				S ();
			} else if (i < 6) {
				M ();
			} else {
				L();
				if(i <= 6.1){
					B();
				}
			}
			yield return new WaitForSeconds (.07f);
		}
	}

	private void Special(){
		if (over) {
			return;
		}
		TopRight = Camera.main.ViewportToWorldPoint (new Vector3 (.05f, .05f, 10f));
		// scale maps the prefab's size onto a fraction of the view. With TopRight at viewport .05,
		// a view 20 units wide gives a 1-unit span, and a 2-unit sprite gets a scale of 0.5.
		scale = new Vector3 ((TopRight.x - BottomLeft.x) / sr.x, (TopRight.y - BottomLeft.y) / sr.y);
		// Spawns just off the left edge, with y random between 28% and 90% of the view height,
		// inset by half the scaled sprite height; z is -2 here and 2, 1, 0 and -1 for small,
		// medium, large and bomb.
		GameObject fish = Instantiate (pSpecial, new Vector3 (cam.ViewportToWorldPoint (new Vector3 (0, 0, 100)).x - pSpecial.GetComponent<SpriteRenderer>().bounds.size.x / 2 * scale.x
		                                                      , UnityEngine.Random.Range (cam.ViewportToWorldPoint (new Vector3 (0, .28f, 0)).y + pSpecial.GetComponent<SpriteRenderer>().bounds.size.y / 2 * scale.y,
		                                                                                  cam.ViewportToWorldPoint (new Vector3 (0, .9f, 0)).y - pSpecial.GetComponent<SpriteRenderer>().bounds.size.y / 2 * scale.y), -2), Quaternion.identity) as GameObject;
		// Worth 50 points at speed 12, against 3, 2 and 1 points for small, medium and large fish.
		fish.GetComponent<Fish>().value = 50;
		fish.GetComponent<Fish>().special = true;
		fish.GetComponent<Fish>().speed = 12f;
		fish.transform.localScale = scale;
		// The collider takes the sprite's unscaled bounds, so it grows with the transform scale
		// along with the sprite.
		fish.GetComponent<BoxCollider2D>().size = fish.GetComponent<SpriteRenderer>().sprite.bounds.size;
	}

	private void S(){
		// Small fish span 5% of the view, medium 10% and large 15%; the smaller fish are faster
		// and worth more.
		TopRight = Camera.main.ViewportToWorldPoint (new Vector3 (.05f, .05f, 10f));
		scale = new Vector3 ((TopRight.x - BottomLeft.x) / sr.x, (TopRight.y - BottomLeft.y) / sr.y);
		GameObject fish = Instantiate (pFish, new Vector3 (cam.ViewportToWorldPoint (new Vector3 (0, 0, 100)).x - pFish.GetComponent<SpriteRenderer>().bounds.size.x / 2 * scale.x
		                                                   , UnityEngine.Random.Range (cam.ViewportToWorldPoint (new Vector3 (0, .28f, 0)).y + pFish.GetComponent<SpriteRenderer>().bounds.size.y / 2 * scale.y,
		                                                                               cam.ViewportToWorldPoint (new Vector3 (0, .9f, 0)).y - pFish.GetComponent<SpriteRenderer>().bounds.size.y / 2 * scale.y), 2), Quaternion.identity) as GameObject;
		fish.GetComponent<Fish>().value = 3;
		fish.GetComponent<Fish>().speed = 9f;
		fish.transform.localScale = scale;
		fish.GetComponent<BoxCollider2D>().size = fish.GetComponent<SpriteRenderer>().sprite.bounds.size;
	}

	private void M(){
		TopRight = Camera.main.ViewportToWorldPoint (new Vector3 (.1f, .1f, 10f));
		scale = new Vector3 ((TopRight.x - BottomLeft.x) / sr.x, (TopRight.y - BottomLeft.y) / sr.y);
		GameObject fish = Instantiate (pFish, new Vector3 (cam.ViewportToWorldPoint (new Vector3 (0, 0, 100)).x - pFish.GetComponent<SpriteRenderer>().bounds.size.x / 2 * scale.x
		                                                   , UnityEngine.Random.Range (cam.ViewportToWorldPoint (new Vector3 (0, .28f, 0)).y + pFish.GetComponent<SpriteRenderer>().bounds.size.y / 2 * scale.y,
		                                                                               cam.ViewportToWorldPoint (new Vector3 (0, .9f, 0)).y - pFish.GetComponent<SpriteRenderer>().bounds.size.y / 2 * scale.y), 1), Quaternion.identity) as GameObject;
		fish.GetComponent<Fish>().value = 2;
		fish.GetComponent<Fish>().speed = 7.5f;
		fish.transform.localScale = scale;
		fish.GetComponent<BoxCollider2D>().size = fish.GetComponent<SpriteRenderer>().sprite.bounds.size;
	}

	private void L(){
		TopRight = Camera.main.ViewportToWorldPoint (new Vector3 (.15f, .15f, 10f));
		scale = new Vector3 ((TopRight.x - BottomLeft.x) / sr.x, (TopRight.y - BottomLeft.y) / sr.y);
		GameObject fish = Instantiate (pFish, new Vector3 (cam.ViewportToWorldPoint (new Vector3 (0, 0, 100)).x - pFish.GetComponent<SpriteRenderer>().bounds.size.x / 2 * scale.x
		                                                   , UnityEngine.Random.Range (cam.ViewportToWorldPoint (new Vector3 (0, .28f, 0)).y + pFish.GetComponent<SpriteRenderer>().bounds.size.y / 2 * scale.y,
		                                                                               cam.ViewportToWorldPoint (new Vector3 (0, .9f, 0)).y - pFish.GetComponent<SpriteRenderer>().bounds.size.y / 2 * scale.y), 0), Quaternion.identity) as GameObject;
		fish.GetComponent<Fish>().value = 1;
		fish.GetComponent<Fish>().speed = 6f;
		fish.transform.localScale = scale;
		fish.GetComponent<BoxCollider2D>().size = fish.GetComponent<SpriteRenderer>().sprite.bounds.size;
	}

	private void B(){
		TopRight = Camera.main.ViewportToWorldPoint (new Vector3 (.1f, .1f, 10f));
		scale = new Vector3 ((TopRight.x - BottomLeft.x) / sr.x, (TopRight.y - BottomLeft.y) / sr.y);
		GameObject bomb = Instantiate (pBomb, new Vector3 (cam.ViewportToWorldPoint (new Vector3 (0, 0, 100)).x - pBomb.GetComponent<SpriteRenderer>().bounds.size.x / 2 * scale.x
		                                                   , UnityEngine.Random.Range (cam.ViewportToWorldPoint (new Vector3 (0, .28f, 0)).y + pBomb.GetComponent<SpriteRenderer>().bounds.size.y / 2 * scale.y,
		                                                                               cam.ViewportToWorldPoint (new Vector3 (0, .9f, 0)).y - pBomb.GetComponent<SpriteRenderer>().bounds.size.y / 2 * scale.y), -1), Quaternion.identity) as GameObject;
		bomb.GetComponent<Bomb>().penalty = 5f;
		bomb.GetComponent<Bomb>().speed = 3f;
		bomb.transform.localScale = scale;
		bomb.GetComponent<CircleCollider2D> ().radius = bomb.GetComponent<SpriteRenderer> ().sprite.bounds.size.x / 3;
	}

	public void Pause(){
		paused = !paused;
		if (paused) {
			aud[0].Play();
			pauseButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("resume");
			pausePanel.GetComponent<Image>().enabled = true;
		}else{
			pauseButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("pause");
			pausePanel.GetComponent<Image>().enabled = false;
		}
	}

	public void Cred(){
		GameObject cred = GameObject.Find("creds");
		cred.GetComponent<Image>().enabled = !cred.GetComponent<Image>().enabled;
		this.cred = !this.cred;
	}

	public void bombPress(){
		// Picks one of two bomb sounds at random; the integer upper bound 2 is exclusive.
		if (UnityEngine.Random.Range (0, 2) == 0) {
			aud[1].Play();
		}else{
			aud[2].Play();
		}
	}

	public void Replay() {
		// Counts the play for ads, then reloads the current scene, which runs Start again with
		// fresh state.
		Advertise ();
		Application.LoadLevel (Application.loadedLevel);
	}

	public void Exit() {
		Destroy (GameObject.Find ("UI2"));
		GameObject.Find ("UI3").GetComponent<Canvas> ().enabled = true;
		// ExitApp plays the fourth audio source and quits after 3 seconds of scaled time.
		StartCoroutine ("ExitApp");
	}

	private IEnumerator ExitApp(){
		aud [3].Play ();
		yield return new WaitForSeconds (3);
		Application.Quit ();
	}

	public void Advertise(){
		// Increments and stores the counter, then on every fifth call resets it to 0 and shows an
		// ad if one is ready; for example, a stored 4 becomes 5, which triggers the ad.
		PlayerPrefs.SetInt ("gameplay", gameplayCounter += 1);
		if (gameplayCounter % 5 == 0) {
			PlayerPrefs.SetInt ("gameplay", 0);
			if (!Advertisement.IsReady ()) {
				Debug.Log ("Ads not ready for default zone");
			} else {
				Advertisement.Show ();
			}
		}
	}

	public void Products() {
		Application.OpenURL ("http://www.branorel.example/shop/all/");
	}

}
