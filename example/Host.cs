// The example host: builds the menu (scene 0) and the game (scene 1) in code, as the Unity editor's scenes
// would hold them, and plays them from commands typed one a line.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
	public static void Main() {
		// The prefs file comes from the PLAYERPREFS environment variable, or else playerprefs.txt
		// in the working directory. It is opened before Start, so the scenes and their scripts
		// read the saved values from their first frame.
		PlayerPrefs.Open(Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt");
		Start();
		string line;
		// The loop stops at the end of input or once Engine.quit is set, which Application.Quit
		// does. The prefs are saved again afterwards in both cases.
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			// Each command is echoed with a "> " prefix, so the printed output reads as a
			// transcript of the commands and what they caused.
			Console.WriteLine("> " + line);
			Do(line);
		}
		PlayerPrefs.Save();
	}

	public static void Start() {
		Engine.Start(MenuScene, GameScene);
	}

	public static void Do(string line) {
		// Repeated spaces are dropped. A blank line gives null from FirstOrDefault and reaches the
		// help text.
		var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (a.FirstOrDefault()) {
			// Runs Math.Round(S * 60) frames of 1/60 s each. For example, wait 0.5 runs 30 frames
			// and stops early if quit is set.
			case "wait": Engine.Run(float.Parse(a[1])); break;
			// The key is held for exactly one frame, so anyKeyDown is true on that frame only.
			// Clearing it afterwards runs no extra frame.
			case "key": Input.key = true; Engine.Frame(); Input.key = false; break;
			// Falls through so that the pointer is placed and the button goes down on the same
			// frame, and OnMouseDown goes to whatever is under X Y. A later move with the button
			// still held drags.
			case "press": Input.mouse = true; goto case "move";
			case "move": Input.mousePosition = new Vector3(float.Parse(a[1]), float.Parse(a[2])); Engine.Frame(); break;
			// The frame in which the button goes up sends OnMouseUp to the object that took the
			// press.
			case "release": Input.mouse = false; Engine.Frame(); break;
			case "click":
				// Goes straight to the button by name, with no pointer position involved. Find
				// takes the first object with that name. A disabled button ignores the click, but
				// a frame still runs.
				var button = GameObject.Find(a[1])?.GetComponent<Button>();
				if (button == null) Console.WriteLine("no button " + a[1]);
				else {
					button.Click();
					Engine.Frame();
				}
				break;
			case "show": Show(); break;
			default: Console.WriteLine("commands: wait S, key, press X Y, move X Y, release, click NAME, show"); break;
		}
	}

	/// <summary>What the screen would show: each UI part on or off, the music, the share panel and the sprites.</summary>
	private static void Show() {
		Console.WriteLine($"level {Application.loadedLevel}, timeScale {Time.timeScale}");
		foreach (var g in Engine.objects) {
			// Converted to the same screen pixels that press and move take. The camera sits at x
			// 0, y 0, so the world origin shows at 400 240.
			var at = Camera.main.WorldToScreenPoint(g.transform.position);
			// Components with no case here, such as Transform, colliders and game scripts, map to
			// null and are dropped. An object with nothing left is not printed.
			var parts = g.GetComponents<Component>().Select(c => c switch {
				Text t => $"Text \"{t.text}\" {On(t)}",
				Image i => $"Image {On(i)} alpha {i.color.a:0.##}" + (i.sprite == null ? "" : " " + i.sprite.name),
				Canvas or Button => $"{c.GetType().Name} {On((Behaviour)c)}",
				Animator an => "trigger " + an.trigger,
				SpriteRenderer => $"at {at.x:0} {at.y:0}",
				AudioSource au when g.GetComponent<bgMusic>() != null => au.isPlaying ? "music playing" : "music stopped",
				_ => null
			}).Where(s => s != null);
			if (parts.Any()) Console.WriteLine($"  {g.name}: {string.Join(", ", parts)}");
		}
	}

	private static string On(Behaviour b) => b.enabled ? "on" : "off";

	private static void MenuScene() {
		Cam();
		// The background sprite is made in code at 10.24 by 7.68 world units rather than loaded
		// from a PNG.
		Art("BG", new Sprite(10.24f, 7.68f));
		// LoadAll sorts the files by name, so this is the first PNG under Resources/fish.
		Art("Fish", Resources.LoadAll<Sprite>("fish")[0]);
		Wire("play", new GameObject("Menu", typeof(Menu)).GetComponent<Menu>(), "Play");
		new GameObject("Music", typeof(AudioSource), typeof(bgMusic)).GetComponent<AudioSource>().Play();
	}

	private static void GameScene() {
		Cam().AddComponent(typeof(Scaler));
		var fish = Resources.LoadAll<Sprite>("fish")[0];
		// The GameManager object gets four AudioSources, and the prefabs below reuse the same type
		// array to take three of them or one.
		var sounds = Enumerable.Repeat(typeof(AudioSource), 4).ToArray();
		var gm = (GameManager)new GameObject("GameManager", sounds).AddComponent(typeof(GameManager));
		// Each prefab is taken out of the scene by Engine.Prefab, so it is never updated, hit or
		// shown. It only serves as the source for Instantiate.
		gm.pFish = Prefab("pFish", fish, typeof(BoxCollider2D), sounds[0], sounds[1], sounds[2], typeof(Fish));
		gm.pSpecial = Prefab("pSpecial", fish, typeof(BoxCollider2D), sounds[0], typeof(Fish));
		gm.pBomb = Prefab("pBomb", new Sprite(1, 1), typeof(CircleCollider2D), typeof(Bomb));
		// The tag is set on the prefabs after they are built, and Instantiate copies it to every
		// clone.
		gm.pFish.tag = gm.pSpecial.tag = "Fish";
		Art("BG", new Sprite(10.24f, 7.68f));
		Art("Bowl", new Sprite(2, 2), typeof(BoxCollider2D), typeof(AudioSource), typeof(Bowl));

		// These UI objects are made bare and found by name. Only creds starts hidden; every other
		// Canvas, Text and Image starts enabled.
		foreach (var n in new[] { "UI", "UI2", "UI3" }) new GameObject(n, typeof(Canvas));
		foreach (var n in new[] { "Timer", "Score", "EndScore", "HS" }) new GameObject(n, typeof(Text));
		foreach (var n in new[] { "Start", "PausePanel", "GO", "creds" }) new GameObject(n, typeof(Image));
		GameObject.Find("creds").GetComponent<Image>().enabled = false;
		// The Pause button starts with the sprite from Resources/pause.png.
		Wire("Pause", gm, "Pause").GetComponent<Image>().sprite = Resources.Load<Sprite>("pause");
		foreach (var m in new[] { "Replay", "Exit", "Cred", "Products" }) Wire(m, gm, m);

		var share = (SharePanel)new GameObject("SharePanel", typeof(Animator)).AddComponent(typeof(SharePanel));
		// Every share button calls the method of the same name on the one SharePanel.
		foreach (var m in "Open Close instagram facebook myspace snapchat soundcloud branorel tumblr twitter vine youtube".Split(' ')) {
			Wire(m, share, m);
		}
	}

	private static GameObject Cam() {
		var g = new GameObject("Main Camera", typeof(Camera));
		// The camera sits at z -10, and the stub camera's screen-to-world and world-to-screen
		// mapping is measured from this position.
		g.transform.position = new Vector3(0, 0, -10);
		return g;
	}

	private static GameObject Art(string name, Sprite sprite, params Type[] parts) {
		// SpriteRenderer always follows Transform. Frame reads each collider object's
		// SpriteRenderer bounds, so every object with a collider must be built through Art.
		var g = new GameObject(name, parts.Prepend(typeof(SpriteRenderer)).ToArray());
		g.GetComponent<SpriteRenderer>().sprite = sprite;
		return g;
	}

	private static GameObject Prefab(string name, Sprite sprite, params Type[] parts) {
		// The Rigidbody2D is placed right after the SpriteRenderer, so a prefab's parts run
		// Transform, SpriteRenderer, Rigidbody2D, then the given types.
		return Engine.Prefab(Art(name, sprite, parts.Prepend(typeof(Rigidbody2D)).ToArray()));
	}

	/// <summary>A button (Image + Button) whose click calls the named public method.</summary>
	private static GameObject Wire(string name, object target, string method) {
		var g = new GameObject(name, typeof(Image), typeof(Button));
		// Binds by name to a parameterless method on the target, with case sensitivity. If no such
		// method exists, CreateDelegate throws while the scene is being built, not when the button
		// is clicked.
		g.GetComponent<Button>().onClick = (Action)Delegate.CreateDelegate(typeof(Action), target, method);
		return g;
	}
}
