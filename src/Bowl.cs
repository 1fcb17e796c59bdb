/*
 * Scores dropped fish: while a dragged Fish touches the bowl and no input is held, its value joins
 * the shared score, it is destroyed and a sound plays.
 */
using UnityEngine;

public class Bowl : MonoBehaviour {
	
	private GameManager gm;
	private AudioSource aud;

	private void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		aud = GetComponent<AudioSource>();
	}
	
	private void Update () {
		
	}

	private void OnCollisionStay2D(Collision2D col){
		if (col.gameObject.GetComponent<Fish>() == null) {
			return;
		}else{
			if(!Input.anyKey && col.gameObject.GetComponent<Fish>().getDragged()){
				gm.score += col.gameObject.GetComponent<Fish>().value;
				Destroy(col.gameObject);
				aud.Play();
			}
		}
	}

}
