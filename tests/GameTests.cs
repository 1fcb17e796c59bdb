// One test for each thing the game does, played through the example host's scenes and commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : IDisposable {
	/// <summary>
	/// Each test gets its own prefs file, which Dispose deletes, so scores and replay counts never
	/// leak between tests.
	/// </summary>
	private readonly string prefs = Path.GetTempFileName();
	private readonly StringWriter output = new StringWriter();

	public GameTests() {
		// Console output is captured so that tests can look for the "ad shown" and "open ..."
		// lines. Host.Start then clears the engine and loads the menu afresh.
		Console.SetOut(output);
		PlayerPrefs.Open(prefs);
		Host.Start();
	}

	public void Dispose() {
		File.Delete(prefs);
	}

	private static void Do(params string[] commands) {
		foreach (var c in commands) Host.Do(c);
	}

	private static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
	private static string Text(string name) => Get<Text>(name).text;
	private static GameManager Game => Get<GameManager>("GameManager");
	/// <summary>
	/// Only fish in the scene count here; the prefabs are not in Engine.objects.
	/// </summary>
	private static Fish[] Swimming => Engine.objects.Select(g => g.GetComponent<Fish>()).Where(f => f != null).ToArray();
	private static Vector3 Screen(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);
	/// <summary>
	/// Formats the position as the X Y arguments that press and move take.
	/// </summary>
	private static string At(Component c) => $"{Screen(c).x} {Screen(c).y}";

	private static void ToResult() {
		// Waits 3.5 s for play to fade in, then the first key starts the 30 s round. The 38 s wait
		// covers the round plus the up to 8 s the game waits for fish to leave, and the last key
		// brings up the result.
		Do("wait 3.5", "click play", "key", "wait 38", "key");
	}

	/// <summary>Presses on a fish in view until one is held: a bomb in front of it takes the press instead.</summary>
	private static Fish Grab() {
		while (true) {
			// Only fish more than 20 px inside the 800 px screen are chosen, so the press lands in
			// view.
			Do("press " + At(Swimming.First(f => Screen(f).x > 20 && Screen(f).x < 780)));
			var held = Swimming.FirstOrDefault(f => f.getDragged());
			if (held != null) return held;
			// Releasing gives the next press a fresh button-down edge, and the 0.2 s wait lets the
			// fish move on.
			Do("release", "wait 0.2");
		}
	}

	private static Bomb FindBomb() {
		// The loop makes 290 checks 0.1 s apart, which comes to 29 s and stays inside the 30 s
		// round. The wait runs after each failed check.
		for (int i = 0; i < 290; i++, Do("wait 0.1")) {
			var bomb = Engine.objects.Select(g => g.GetComponent<Bomb>()).FirstOrDefault(b => b != null);
			if (bomb != null) return bomb;
		}
		throw new Exception("no bomb came in the round");
	}

	[Fact]
	public void Menu_fits_the_art_then_fades_in_play_which_opens_the_game() {
		Do("wait 2.9");
		// The 7.68-unit background is scaled to the 10-unit view height, which is twice the
		// orthographic size of 5.
		Assert.Equal(10, Get<SpriteRenderer>("BG").bounds.size.y, 3);
		Assert.Equal(1, Get<SpriteRenderer>("Fish").bounds.size.y, 3);
		// At 2.9 s play is still invisible and cannot be clicked. By 3.4 s it is fully shown.
		Assert.False(Get<Button>("play").enabled);
		Assert.Equal(0, Get<Image>("play").color.a);
		Do("wait 0.5");
		Assert.Null(GameObject.Find("Fish"));
		Assert.True(Get<Button>("play").enabled);
		Assert.Equal(1, Get<Image>("play").color.a);
		Do("click play");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void Music_plays_on_into_the_game_and_its_replays() {
		var music = Get<AudioSource>("Music");
		Do("wait 3.5", "click play", "key", "wait 1", "click Replay", "wait 0.1");
		// The same component is still there after two scene loads, so the music object outlives
		// both of them.
		Assert.Same(music, Get<AudioSource>("Music"));
		Assert.True(music.isPlaying);
		Assert.Equal(30, Game.time);
		Do("click Exit", "click Replay", "wait 0.1");
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void Round_counts_down_from_the_first_key_with_the_bowl_low_in_the_view() {
		Do("wait 3.5", "click play", "wait 2");
		Assert.Equal("30.0s", Text("Timer"));
		// 16.667 is the view width, 10 × 800 / 480, so the background also fills the screen
		// sideways.
		Assert.Equal(16.667f, Get<SpriteRenderer>("BG").bounds.size.x, 3);
		// 72 px is the height that the drop tests move to with "move 400 72".
		Assert.Equal(72, Screen(Get<Transform>("Bowl")).y, 3);
		Do("key", "wait 1");
		Assert.Equal("29.0s", Text("Timer"));
		Assert.Equal("0", Text("Score"));
	}

	[Fact]
	public void Fish_of_three_sizes_and_one_special_cross_and_are_removed_past_the_edge() {
		Do("wait 3.5", "click play", "key");
		var seen = new HashSet<Fish>();
		// 370 waits of 0.1 s come to 37 s, which covers the round and the fish leaving.
		for (int i = 0; i < 370; i++) {
			Do("wait 0.1");
			seen.UnionWith(Swimming);
		}
		// The three sizes are worth 1, 2 and 3, and the special fish is worth 50.
		Assert.Equal(new[] { 1, 2, 3, 50 }, seen.Select(f => f.value).Distinct().OrderBy(v => v));
		Assert.Single(seen, f => f.special);
		Assert.Empty(Swimming);
		Assert.DoesNotContain(Engine.objects, g => g.GetComponent<Bomb>() != null);
	}

	[Fact]
	public void A_fish_dropped_on_the_bowl_scores_its_value_and_one_dropped_elsewhere_leaps_off() {
		Do("wait 3.5", "click play", "key", "wait 1");
		var fish = Grab();
		Do("move 400 72", "release");
		var score = "" + fish.value;
		Assert.Equal(score, Text("Score"));
		fish = Grab();
		// 100 400 is far from the bowl, so the fish leaps up at 9 and to the left, then leaves the
		// screen within 2 s without scoring.
		Do("move 100 400", "release", "wait 0.1");
		Assert.Equal(9, fish.GetComponent<Rigidbody2D>().velocity.y);
		Assert.True(fish.GetComponent<Rigidbody2D>().velocity.x < 0);
		Do("wait 2");
		Assert.DoesNotContain(fish, Swimming);
		Assert.Equal(score, Text("Score"));
	}

	[Fact]
	public void A_pressed_bomb_goes_and_costs_five_seconds() {
		Do("wait 3.5", "click play", "key");
		var bomb = FindBomb();
		float before = Game.time;
		Do("press " + At(bomb), "release");
		Assert.DoesNotContain(bomb.gameObject, Engine.objects);
		// The press frame and the release frame both count down, which adds 2/60 s to the 5 s
		// penalty. The result never goes below 0.
		Assert.Equal(Math.Max(before - 5 - 2 / 60f, 0), Game.time, 3);
	}

	[Fact]
	public void A_bomb_that_takes_the_time_past_zero_ends_the_round_at_zero() {
		Do("wait 3.5", "click play", "key");
		var bomb = FindBomb();
		// With the time set to 3, the 5 s penalty overshoots zero.
		Game.time = 3;
		Do("press " + At(bomb));
		Assert.Equal("0.0s", Text("Timer"));
		Assert.True(Game.over);
	}

	[Fact]
	public void Pause_freezes_the_round_and_blocks_grabs_until_a_second_click() {
		Do("wait 3.5", "click play", "key", "wait 1", "click Pause");
		var timer = Text("Timer");
		var fish = Swimming.First(f => Screen(f).x > 20 && Screen(f).x < 780);
		var at = fish.transform.position;
		// The unchanged object count shows that no fish or bombs spawn during the pause.
		int count = Engine.objects.Count;
		Do("wait 1");
		Assert.Equal(timer, Text("Timer"));
		Assert.Equal(at, fish.transform.position);
		Assert.Equal(count, Engine.objects.Count);
		Assert.True(Get<Image>("PausePanel").enabled);
		Assert.Equal("resume", Get<Image>("Pause").sprite.name);
		Do("press " + At(fish), "release");
		Assert.False(fish.getDragged());
		Do("click Pause", "wait 1");
		Assert.NotEqual(timer, Text("Timer"));
		Assert.False(Get<Image>("PausePanel").enabled);
		Assert.Equal("pause", Get<Image>("Pause").sprite.name);
	}

	[Fact]
	public void Game_over_waits_for_the_fish_then_shows_the_result_and_keeps_the_high_score() {
		Do("wait 3.5", "click play", "key", "wait 1");
		Grab();
		Do("move 400 72", "release");
		var score = Text("Score");
		// About 1 s plus the grab has already passed, so 29.5 s more runs the timer to zero. Fish
		// are still swimming, though, so GO stays hidden until they leave.
		Do("wait 29.5");
		Assert.Equal("0.0s", Text("Timer"));
		Assert.NotEmpty(Swimming);
		Assert.False(Get<Image>("GO").enabled);
		Do("wait 8");
		Assert.True(Get<Image>("GO").enabled);
		Assert.False(Get<Canvas>("UI2").enabled);
		Do("key");
		Assert.True(Get<Canvas>("UI2").enabled);
		Assert.Equal(score, Text("EndScore"));
		Assert.Equal(score, Text("HS"));
		// The high score is already in the prefs file by this point, without Host saving it.
		Assert.Contains("highScore=" + score, File.ReadAllText(prefs));

		// Reopening the same file and restarting acts as a fresh run. The stored high score comes
		// back even though this round scores 0.
		PlayerPrefs.Open(prefs);
		Host.Start();
		ToResult();
		Assert.Equal("0", Text("EndScore"));
		Assert.Equal(score, Text("HS"));
	}

	[Fact]
	public void Credits_show_on_their_button_and_any_key_hides_them() {
		ToResult();
		Do("click Cred", "wait 1");
		Assert.True(Get<Image>("creds").enabled);
		Do("key");
		Assert.False(Get<Image>("creds").enabled);
	}

	[Fact]
	public void Replay_restarts_the_round_and_every_fifth_replay_shows_an_ad() {
		// The counter starts at 3. The first replay here shows no ad, the second shows one, and
		// the saved count goes back to 0.
		File.WriteAllText(prefs, "gameplay=3");
		PlayerPrefs.Open(prefs);
		ToResult();
		Do("click Replay", "wait 0.1");
		Assert.Equal("30.0s", Text("Timer"));
		Assert.Equal("0", Text("Score"));
		Assert.DoesNotContain("ad shown", output.ToString());
		Do("key", "wait 38", "key", "click Replay");
		Assert.Contains("ad shown", output.ToString());
		// Save writes the values in memory so the file can be checked.
		PlayerPrefs.Save();
		Assert.Contains("gameplay=0", File.ReadAllText(prefs));
	}

	[Fact]
	public void Exit_says_goodbye_stops_the_music_and_quits_three_seconds_later() {
		ToResult();
		Do("click Exit");
		Assert.True(Get<Canvas>("UI3").enabled);
		Assert.False(Get<AudioSource>("Music").isPlaying);
		// The quit must come between 2.9 s and 3.1 s after Exit.
		Do("wait 2.9");
		Assert.False(Engine.quit);
		Do("wait 0.2");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void Products_opens_the_shop_page() {
		ToResult();
		Do("click Products");
		Assert.Contains("open http://www.branorel.example/shop/all/", output.ToString());
	}

	[Fact]
	public void Share_panel_swaps_with_the_result_screen_and_each_link_opens_its_page() {
		ToResult();
		Do("click Open");
		Assert.False(Get<Canvas>("UI2").enabled);
		Assert.Equal("Open", Get<Animator>("SharePanel").trigger);
		var links = "instagram facebook myspace snapchat soundcloud branorel tumblr twitter vine youtube".Split(' ');
		foreach (var link in links) Do("click " + link);
		// OpenURL prints one "open " line per click, in click order. Each page must be distinct
		// and contain its link's name.
		var opened = output.ToString().Split('\n').Where(l => l.StartsWith("open ")).ToArray();
		Assert.Equal(links.Length, opened.Distinct().Count());
		Assert.All(links.Zip(opened), p => Assert.Contains(p.First, p.Second));
		Do("click Close");
		Assert.True(Get<Canvas>("UI2").enabled);
		Assert.Equal("Close", Get<Animator>("SharePanel").trigger);
	}
}
