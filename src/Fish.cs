/*
 * Moves one catchable fish: it swims right until clicked, follows the pointer while held, then is
 * thrown up and toward the side of the screen it was released on, playing a sound once. The
 * dragged flag, exposed through getDragged, lets Bowl score it, and fish that leave the view are
 * destroyed.
 */
using UnityEngine;
using System;

public class Fish : MonoBehaviour {

	private GameManager gm;

	public float speed;
	public int value;
	public bool special;

	/// <summary>
	/// dragging is true only while the mouse is held on this fish; dragged stays true once the fish
	/// has been clicked at all.
	/// </summary>
	private bool dragging, dragged;
	/// <summary>
	/// Camera-to-fish distance captured at click time and used as the ray length, so the fish keeps
	/// its depth while following the pointer.
	/// </summary>
	private float distance;

	private AudioSource[] aud;
	private bool played;

	private void Start () {
		gm = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		aud = GetComponents<AudioSource> ();
		played = false;
	}
	
	private void Update () {
		if (special) {
			// The special fish gets three sprite widths of right-hand margin instead of one before
			// it is removed.
			if(transform.position.x > Camera.main.ViewportToWorldPoint(new Vector3(1f,0,100)).x + GetComponent<SpriteRenderer>().bounds.size.x * 3f
			   || transform.position.y > Camera.main.ViewportToWorldPoint(new Vector3(0,1f,100)).y + GetComponent<SpriteRenderer>().bounds.size.y/2
			   || transform.position.x < Camera.main.ViewportToWorldPoint(new Vector3(0f,0,100)).x - GetComponent<SpriteRenderer>().bounds.size.x
			   || transform.position.y < Camera.main.ViewportToWorldPoint(new Vector3(0,0,100)).y - GetComponent<SpriteRenderer>().bounds.size.y/2){
				AudioSource.PlayClipAtPoint(aud[0].clip, transform.position);
				Destroy(gameObject);
			}
		}
		else {
			if(transform.position.x > Camera.main.ViewportToWorldPoint(new Vector3(1f,0,100)).x + GetComponent<SpriteRenderer>().bounds.size.x
			   || transform.position.y > Camera.main.ViewportToWorldPoint(new Vector3(0,1f,100)).y + GetComponent<SpriteRenderer>().bounds.size.y/2
			   || transform.position.x < Camera.main.ViewportToWorldPoint(new Vector3(0f,0,100)).x - GetComponent<SpriteRenderer>().bounds.size.x
			   || transform.position.y < Camera.main.ViewportToWorldPoint(new Vector3(0,0,100)).y - GetComponent<SpriteRenderer>().bounds.size.y/2){
				Destroy(gameObject);
			}	
		}

		if(dragging) {
			transform.position = Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(distance);
		}

		// Until the first click, the velocity is reset every frame, overriding physics so the fish
		// swims straight.
		if (!dragged) {
			GetComponent<Rigidbody2D>().velocity = new Vector3 (speed, 0, 0);
		}else if (dragged && !dragging) {
			// Released fish right of screen centre are thrown right at 5/3 of their swim speed;
			// for example, speed 9 gives a velocity of (15, 9).
			if (transform.position.x > Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0, 0)).x) {
				GetComponent<Rigidbody2D> ().velocity = new Vector3 (speed * 5 / 3, 9f, 0);
				if (transform.localScale.x < 0) {
					Vector3 newScale = transform.localScale;
					newScale.x *= -1;
					transform.localScale = newScale;
				}
				transform.rotation = Quaternion.AngleAxis (45, Vector3.forward);
				// played limits the throw sound to the first frame after release; non-special fish
				// pick one of three clips with Range(0,3), whose integer upper bound is exclusive.
				if(!played){
					if(special){
						aud[0].PlayOneShot(aud[0].clip);
					}
					else{
						int k = UnityEngine.Random.Range(0,3);
						if (k == 0){
							aud [0].PlayOneShot (aud [0].clip);
						} else if (k == 1) {
							aud [1].PlayOneShot (aud [1].clip);
						} else if (k == 2) {
							aud [2].PlayOneShot (aud [2].clip);
						}
					}
					played = true;
				}
			} else {
				GetComponent<Rigidbody2D> ().velocity = new Vector3 (-speed * 5 /3, 9f, 0);
				if(transform.localScale.x > 0){
					Vector3 newScale = transform.localScale;
					newScale.x *= -1;
					transform.localScale = newScale;
				}
				transform.rotation = Quaternion.AngleAxis(-45,Vector3.forward);
				if(!played){
					if(special){
						aud[0].PlayOneShot(aud[0].clip);
					}
					else{
						int k = UnityEngine.Random.Range(0,3);
						if (k == 0){
							aud [0].PlayOneShot (aud [0].clip);
						} else if (k == 1) {
							aud [1].PlayOneShot (aud [1].clip);
						} else if (k == 2) {
							aud [2].PlayOneShot (aud [2].clip);
						}
					}
					played = true;
				}
			}
		}
	}

	private void OnMouseDown() {
		if (gm.paused) {
			return;
		}
		distance = Vector3.Distance(transform.position, Camera.main.transform.position);
		dragging = dragged = true;
	}
	
	private void OnMouseUp() {
		dragging = false;
	}

	public bool getDragged(){
		return dragged;
	}

}
