/*
 * Moves a clickable hazard rightward at a fixed speed and removes it once it leaves the view.
 * Clicking it while the game is not paused plays a sound through GameManager and takes penalty
 * seconds off the shared timer.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
	
	private GameManager gm;

	public float penalty;
	public float speed;

	private void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	private void Update () {
		// The margins of one sprite width and half a sprite height keep the bomb alive until it is
		// fully past the edge.
		if(transform.position.x > Camera.main.ViewportToWorldPoint(new Vector3(1f,0,100)).x + GetComponent<SpriteRenderer>().bounds.size.x 
			|| transform.position.y > Camera.main.ViewportToWorldPoint(new Vector3(0,1f,100)).y + GetComponent<SpriteRenderer>().bounds.size.y/2
			|| transform.position.x < Camera.main.ViewportToWorldPoint(new Vector3(0f,0,100)).x - GetComponent<SpriteRenderer>().bounds.size.x
			|| transform.position.y < Camera.main.ViewportToWorldPoint(new Vector3(0,0,100)).y - GetComponent<SpriteRenderer>().bounds.size.y/2){
			Destroy(gameObject);	
		}
		GetComponent<Rigidbody2D>().velocity = new Vector3 (speed, 0, 0);
		transform.rotation = Quaternion.AngleAxis(0, Vector3.forward);
	}

	private void OnMouseDown(){
		if (gm.paused) {
			return;
		}
		gm.bombPress ();
		Destroy(gameObject);
		gm.time -= penalty;
	}
}
