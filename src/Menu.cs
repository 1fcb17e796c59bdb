/*
 * Runs a title screen: the background is stretched to fill the view, a fish sprite is sized and
 * parked past the left edge, and the play button starts hidden. After three seconds a coroutine
 * removes the fish and sets a flag; Update then enables the button once and fades it in.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Menu : MonoBehaviour {
    private GameObject play;
    private bool started = false;

	// Use this for initialization
	void Start () {
        GameObject bg = GameObject.Find("BG");
        Vector3 size = bg.GetComponent<SpriteRenderer>().bounds.size;
        Vector3 min = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 10));
        Vector3 max = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 10));
        // Scale is view size over sprite size, so a sprite 2 units wide in a view 10 units wide
        // gets a scale of 5.
        bg.transform.localScale = new Vector3((max.x - min.x) / size.x, (max.y - min.y) / size.y);
        bg.transform.position = new Vector3(0, 0, 10);

        GameObject fish = GameObject.Find("Fish");
        size = fish.GetComponent<SpriteRenderer>().bounds.size;
        min = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 10));
        // The fish spans a tenth of the view on each axis.
        max = Camera.main.ViewportToWorldPoint(new Vector3(0.1f, 0.1f, 10));
        fish.transform.localScale = new Vector3((max.x - min.x) / size.x, (max.y - min.y) / size.y);
        fish.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(-0.1f, 0.2f, 10));

        play = GameObject.Find("play");
        play.GetComponent<Button>().enabled = false;
        play.GetComponent<Image>().color = new Color(255, 255, 255, 0);

        StartCoroutine("gameStart");
	}
	
	// Update is called once per frame
	void Update () {
	    if(started)
        {
            play.GetComponent<Button>().enabled = true;
            StartCoroutine("showButton");
            // Clearing the flag stops the fade from restarting each frame.
            started = false;
        }
	}

    IEnumerator showButton()
    {
        float fadeSpeed = 3.5f;
        float t = 0;
        while (t < 1)
        {
            // At 3.5 per second, full opacity takes about 0.29 seconds.
            t += fadeSpeed * Time.deltaTime;
            t = Mathf.Clamp01(t);
            play.GetComponent<Image>().color = new Color(255, 255, 255, t);
            yield return null;
        }
    }

    IEnumerator gameStart()
    {
        yield return new WaitForSeconds(3);
        Destroy(GameObject.Find("Fish"));
        started = true;
    }

    public void Play()
    {
        // Loads the next scene in build order.
        Application.LoadLevel(Application.loadedLevel + 1);
    }
}
