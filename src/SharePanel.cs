/*
 * Shows and hides a panel through its Animator's Open and Close triggers, hiding the UI2 results
 * canvas while the panel is open. Each of its link methods opens a fixed external page, and the
 * open flag mirrors the last trigger sent.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class SharePanel : MonoBehaviour {

	public bool open;

	private void Start () {}
	
	private void Update () {}

	/// <summary>
	/// The canvas is toggled directly rather than by the animation, so it changes at once while the
	/// panel is still animating.
	/// </summary>
	public void Open(){
		GameObject.Find("UI2").GetComponent<Canvas>().enabled = false;
		this.GetComponent<Animator>().SetTrigger("Open");
		open = true;
	}

	public void Close(){
		GameObject.Find("UI2").GetComponent<Canvas>().enabled = true;
		this.GetComponent<Animator>().SetTrigger("Close");
		open = false;
	}


	public void instagram() {
		Application.OpenURL ("http://www.branorel.example/link/instagram/");
	}

	public void facebook() {
		Application.OpenURL ("http://www.branorel.example/link/facebook/");
	}

	public void myspace() {
		Application.OpenURL ("http://www.branorel.example/link/myspace/");
	}

	public void snapchat() {
		Application.OpenURL ("http://www.branorel.example/link/snapchat/");
	}

	public void soundcloud() {
		Application.OpenURL ("http://www.branorel.example/link/soundcloud/");
	}

	public void branorel() {
		Application.OpenURL ("http://www.branorel.example");
	}

	public void tumblr() {
		Application.OpenURL ("http://www.branorel.example/link/tumblr/");
	}

	public void twitter() {
		Application.OpenURL ("http://www.branorel.example/link/twitter/");
	}

	public void vine() {
		Application.OpenURL ("http://www.branorel.example/link/vine/");
	}

	public void youtube() {
		Application.OpenURL ("http://www.branorel.example/link/youtube/");
	}

}
