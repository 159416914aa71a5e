/*
 * Tests that start from a rebuilt scene with no saved values, then often preset one to pick a
 * case, such as a progress level or a retry count. They check the crash screen's fields,
 * PlayerPrefs and the captured console text. Captured lines come from Debug.Log in the scripts and
 * service stubs, and from Program's scene messages. Time.time and Time.frameCount are never reset,
 * so they keep growing from test to test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Each test drives the example's scene with the example's own commands.
public class Jobs {

	/// <summary>
	/// Holds every line written to Console, so Count can check how often a message appeared.
	/// </summary>
	StringWriter log = new StringWriter();

	/// <summary>
	/// xUnit makes a new instance for each test, so this reset runs before every one. Program,
	/// PlayerPrefs and TitleScript are static and would otherwise carry state over.
	/// </summary>
	public Jobs(){
		PlayerPrefs.ints.Clear();
		PlayerPrefs.floats.Clear();
		// A -1 left behind by the escape test would send the next scene load to the title.
		TitleScript.levelIndex = 0;
		Console.SetOut(log);
		Program.Build();
	}

	/// <summary>
	/// These read through Program each time, so after a game-scene load they see the rebuilt
	/// screen.
	/// </summary>
	static Crashed screen => Program.crashed;
	static string Text => screen.textMesh.text;
	static bool Open => screen.gameObject.activeSelf;
	static Color Tile(int i) => screen.rend[i].materials[0].color;
	static int Saved(string key) => PlayerPrefs.GetInt(key);

	bool Run(params string[] commands){
		foreach( string c in commands ){
			if( !Program.Command(c) ){ return false; }
		}
		return true;
	}

	/// <summary>
	/// Counts occurrences anywhere in the log, including inside longer lines such as the ad
	/// network's.
	/// </summary>
	int Count(string line) => log.ToString().Split(line).Length - 1;

	[Fact]
	public void Crash_result_saves_a_record_that_is_not_worse(){
		PlayerPrefs.SetInt("AD_int", 5);
		// 1/64 is exact in binary, so crash 10 adds 640 frames and leaves lvlTimer at exactly 10,
		// the value the tie test saves.
		Run("crash 10", "wait 1");
		Assert.Equal("new record 10:00", Text);
		// y counts from the bottom. 100 lies well below the top tenth, above 648 of 720, where
		// taps are ignored.
		Run("click 640 100", "crash 9", "wait 1");
		Assert.StartsWith("time 08:", Text);
		Assert.EndsWith("<color=cyan>/10:00</color>", Text);
		Assert.Equal(10, PlayerPrefs.GetFloat("NewRecord0"));
		Assert.Equal(Color.red, Program.game_camera.backgroundColor);
		Run("click 640 100", "crash 7", "wait 1");
		Assert.Equal("tap on black", Text);
	}

	[Fact]
	public void A_tie_counts_as_a_new_record(){
		PlayerPrefs.SetFloat("NewRecord0", 10);
		Run("crash 10", "wait 1");
		Assert.Equal("new record 10:00", Text);
		Assert.True(screen.nr_ps.isPlaying);
	}

	[Fact]
	public void Progress_unlocks_and_colours_the_tiles(){
		PlayerPrefs.SetFloat("NewRecord1", 40);
		Run("crash 61", "wait 1");
		Assert.Equal(2, Saved("Progress Int"));
		Assert.Equal(new[]{ Color.yellow, Color.cyan }, new[]{ Tile(0), Tile(1) });
		for( int i = 3; i < 8; i++ ){ Assert.Equal(Color.black, Tile(i)); }
		HashSet<Color> blink = new HashSet<Color>();
		// Each 0.02 s wait is one frame, so tile 2's colour is sampled on 16 frames in a row.
		for( int i = 0; i < 16; i++ ){
			Run("wait 0.02");
			Assert.Equal(0, Tile(2).g);
			blink.Add(Tile(2));
		}
		Assert.True(blink.Count > 1);
	}

	[Fact]
	public void A_tap_on_a_tile_shows_its_level(){
		PlayerPrefs.SetInt("Progress Int", 2);
		PlayerPrefs.SetFloat("NewRecord1", 12.5f);
		Run("crash 10", "wait 1", "tap 1", "wait 0.5");
		Assert.Equal(Color.green, Tile(1));
		Assert.Equal("^\nbest 12:50", Text);
		Assert.Equal(1, screen.cg_side.alpha);
		Assert.Equal(1, Count("update icons"));
		Run("tap 2", "wait 0.1");
		Assert.Equal("^\nnew", Text);
		Assert.Equal(Color.cyan, Tile(1));
		Run("tap 0", "wait 0.1");
		Assert.Equal("^\ncurrent", Text);
		Run("tap 5", "wait 0.1");
		Assert.Equal(Color.gray, Tile(5));
		Assert.Equal("^\nlocked", Text);
		Run("tap 5", "wait 1");
		Assert.Equal(Color.black, Tile(5));
		Assert.Equal("new record 10:00", Text);
		Run("tap 1", "wait 0.1", "click 640 100", "wait 1");
		Assert.Equal(Color.cyan, Tile(1));
		Assert.Equal(0, screen.cg_side.alpha);
	}

	[Fact]
	public void A_second_tap_launches_the_level(){
		PlayerPrefs.SetInt("Progress Int", 1);
		PlayerPrefs.SetInt("AD_int", 5);
		Run("crash 10", "wait 1", "tap 0", "tap 0", "wait 1");
		Assert.False(Open);
		Assert.Equal(4, Saved("AD_int"));
		Run("crash 10", "wait 1", "tap 1", "tap 1");
		Crashed old = screen;
		Run("wait 1");
		Assert.Equal(1, TitleScript.levelIndex);
		Assert.Equal(1, Count("scene: game, level 1"));
		Assert.False(old.gameObject.activeSelf);
		Assert.NotSame(old, screen);
	}

	[Fact]
	public void Retries_count_down_to_an_ad_and_the_fifth_ad_opens_the_push_prompt(){
		Run("crash 10", "wait 1");
		// Moving the car lets the test see the retry put it back at z 0, where it stood on its
		// first frame.
		Program.car.transform.position = new Vector3(0, 0, 40);
		Run("click 640 100");
		Assert.Equal(1, Count("interstitial"));
		Assert.False(screen.music.isPlaying);
		Assert.Equal(5, Saved("AD_int"));
		Run("click 640 100", "wait 1");
		Assert.False(Open);
		Assert.Equal(0, Program.car.transform.position.z);
		Assert.True(TimerScript.lvlTimer < 1);
		Assert.True(screen.music.isPlaying);
		Assert.Equal(4, Saved("AD_int"));
		// Two clicks before the loop and 23 in it make 25. If the counter goes from 5 down to 0
		// between ads, as the first two clicks show, ads fall on clicks 1, 7, 13, 19 and 25, which
		// is the loop's last pass.
		for( int i = 0; i < 23; i++ ){
			Assert.False(screen.push.activeSelf);
			Run("crash 1", "wait 0.5", "click 640 100");
		}
		Assert.Equal(5, Count("interstitial"));
		Assert.True(screen.push.activeSelf);
		Assert.Equal(1, Saved("PUSH_Status"));
	}

	[Fact]
	public void Taps_in_the_top_tenth_are_ignored(){
		// Both presses are at y 700, inside the top tenth. The later touch at y 100 is the one
		// counted.
		Run("crash 10", "wait 1", "click 640 700", "touch 640 700", "wait 0.5");
		Assert.Equal(0, Count("showtime"));
		Run("touch 640 100");
		Assert.Equal(1, Count("showtime"));
	}

	[Fact]
	public void No_ads_dims_its_icons_and_retries_show_none(){
		Run("crash 10", "wait 1", "button noads");
		Assert.Equal(-99, Saved("AD_int"));
		Assert.Equal(new[]{ Color.gray / 2, Color.gray, Color.gray / 2 }, new[]{ screen.top_icons[0].color, screen.top_icons[1].color, screen.top_icons[2].color });
		Run("click 640 100", "wait 1");
		Assert.False(Open);
		Assert.Equal(0, Count("interstitial"));
	}

	[Fact]
	public void Music_shows_next_then_plays_the_next_track(){
		Run("crash 10", "wait 1", "button music", "wait 0.5");
		Assert.Equal("next", screen.top_labels[3].text);
		Assert.Equal(1, screen.music_cg.alpha);
		Run("button music");
		Assert.Equal("track 2", screen.music.clip.name);
		Assert.True(screen.music.isPlaying);
		Run("button music", "button music");
		Assert.Equal("track 1", screen.music.clip.name);
	}

	[Fact]
	public void Leaderboard_gets_the_selected_level(){
		PlayerPrefs.SetInt("Progress Int", 1);
		Run("crash 10", "wait 1", "tap 1", "button leaderboard");
		Assert.Equal(1, Count("leaderboard of level 1"));
	}

	[Fact]
	public void Intro_replays_the_tutorial_below_level_4(){
		PlayerPrefs.SetInt("AD_int", 5);
		Run("crash 10", "wait 1", "button intro", "wait 1");
		Assert.False(Open);
		Assert.True(Program.timer.tutorial.activeSelf);
		Run("wait 2");
		Assert.False(Program.timer.tutorial.activeSelf);
		Assert.True(log.ToString().LastIndexOf("Go!") > log.ToString().IndexOf("Tutorial"));
		// At level 4 the intro button shows dimmed, the screen stays open, and no second tutorial
		// starts.
		TitleScript.levelIndex = 4;
		Run("crash 10", "wait 1", "button intro", "wait 1");
		Assert.Equal(Color.gray / 2, screen.top_icons[1].color);
		Assert.True(Open);
		Assert.Equal(1, Count("Tutorial"));
	}

	[Fact]
	public void Escape_or_main_menu_leaves_for_the_title(){
		Run("crash 10", "wait 1");
		Assert.False(Run("key escape", "wait 1"));
		Assert.Equal(-1, TitleScript.levelIndex);
		Assert.False(Open);
		// Build resets the title request. Without it, every later frame would report the title
		// again and Run would stop.
		Program.Build();
		Run("crash 10", "wait 1");
		Assert.False(Run("button menu", "wait 1"));
		Assert.Equal(2, Count("scene: title"));
	}
}
