/*
 * Fits scene art to the camera at start: BG is stretched to fill the view and placed at the
 * origin, and Bowl is scaled to 27% of view width and height and centred 15% up from the bottom.
 * Each scale is the target view span divided by the sprite's current world size.
 */
using UnityEngine;

public class Scaler : MonoBehaviour {
	private void Start () {
		GameObject bg = GameObject.Find ("BG");
		Vector3 sr = bg.GetComponent<SpriteRenderer>().bounds.size;
		Vector3 BottomLeft = Camera.main.ViewportToWorldPoint (new Vector3 (0, 0, 10f));
		Vector3 TopRight = Camera.main.ViewportToWorldPoint(new Vector3 (1, 1, 10f));
		bg.transform.localScale = new Vector3 ((TopRight.x - BottomLeft.x)/sr.x, (TopRight.y - BottomLeft.y)/sr.y);
		bg.transform.position = new Vector3 (0,0,10);

		GameObject bowl = GameObject.Find ("Bowl");
		sr = bowl.GetComponent<SpriteRenderer>().bounds.size;
		BottomLeft = Camera.main.ViewportToWorldPoint (new Vector3 (0, 0, 10f));
		TopRight = Camera.main.ViewportToWorldPoint(new Vector3 (.27f, .27f, 10f));
		bowl.transform.localScale = new Vector3 ((TopRight.x - BottomLeft.x)/sr.x, (TopRight.y - BottomLeft.y)/sr.y);
		bowl.transform.position = Camera.main.ViewportToWorldPoint (new Vector3 (.5f, .15f, 10f));
	}	
}
