// The start: builds the crash screen's scene as the engine would load it, runs its frames and hands it typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Static fields hold the parts of the current scene that Command, Show and the tests use. Each
/// Build replaces all four, so a reference kept from before a game-scene load still points at the
/// old scene, which no longer gets frames.
/// </summary>
public static class Program {

	public static Crashed crashed;
	public static CarScript car;
	public static TimerScript timer;
	public static Camera game_camera;

	/// <summary>
	/// Reads commands until input ends or a command's frames ask for the title scene. A bad number,
	/// a missing word, an unknown command or an unknown button prints the usage line, and the loop
	/// goes on.
	/// </summary>
	public static void Main(){
		Build();
		string line;
		while( (line = Console.ReadLine()) != null ){
			try {
				if( !Command(line) ){ return; }
			} catch( Exception e ) when ( e is FormatException || e is IndexOutOfRangeException || e is KeyNotFoundException ){
				Console.WriteLine("commands: crash S, wait S, tap N, click X Y, touch X Y, key escape, button noads|music|leaderboard|intro|menu, show");
			}
		}
	}

	/// <summary>
	/// The new GameObject adds itself to the scene list, so its scripts get frames from the next
	/// one on. A null parent makes it a root object.
	/// </summary>
	static T Add<T>(string name, Transform parent) where T : Component, new() {
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		return g.AddComponent<T>();
	}

	static AudioClip Clip(string name){
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	public static void Build(){
		// Clearing the list takes every object of an earlier build out of the frame loop.
		// Resetting the request stops Frames from answering a load that was already answered.
		Engine.scene.Clear();
		SceneManager.requested = -1;
		Screen.width = 1280;
		Screen.height = 720;

		GameObject screen = new GameObject("Crashed");
		// It is built inactive, so its scripts neither start nor update until the crash command
		// turns it on. AdNetwork finds Crashed on this same object.
		screen.SetActive(false);
		screen.AddComponent<Camera>();
		crashed = screen.AddComponent<Crashed>();
		screen.AddComponent<GamesService>();
		screen.AddComponent<AdNetwork>();
		Transform t = screen.transform;

		crashed.letters = new Transform[8];
		crashed.rend = new Renderer[8];
		for( int i = 0; i < 8; i++ ){
			crashed.rend[i] = Add<Renderer>("Letter " + i, t);
			crashed.rend[i].materials = new Material[]{ new Material(), new Material() };
			crashed.letters[i] = crashed.rend[i].transform;
			// The letters sit 0.25 apart around the centre at z -1, from x -0.875 for letter 0 to
			// 0.875 for letter 7. Each box gives Physics.Raycast something to hit.
			crashed.letters[i].localPosition = new Vector3((i - 3.5f) * 0.25f, 0.5f, -1);
			crashed.letters[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
		}
		crashed.textMesh = Add<TextMesh>("Text", t);
		crashed.textMesh_t = crashed.textMesh.transform;
		crashed.textMesh_t.localPosition = new Vector3(0, -0.3f, -1);
		crashed.a = Add<AudioSource>("Sound", t);
		crashed.sounds = new AudioClip[]{ Clip("crash"), Clip("tick"), Clip("select") };
		crashed.a_sparks = Add<AudioSource>("Sparks", t);
		crashed.sparks = crashed.a_sparks.transform;
		crashed.sparks.gameObject.AddComponent<ParticleSystem>();
		crashed.ps = Add<ParticleSystem>("Restart Particles", t);
		crashed.nr_ps = Add<ParticleSystem>("Record Particles", t);

		Transform canvas = new GameObject("Canvas").transform;
		crashed.cg = Add<CanvasGroup>("Top Menu", canvas);
		crashed.cg_side = Add<CanvasGroup>("Side Menu", canvas);
		crashed.music_cg = Add<CanvasGroup>("Music Panel", canvas);
		crashed.top_icons = new Image[4];
		crashed.top_labels = new Text[4];
		string[] labels = { "no ads", "intro", "restore", "music" };
		for( int i = 0; i < 4; i++ ){
			crashed.top_icons[i] = Add<Image>("Icon " + i, crashed.cg.transform);
			crashed.top_labels[i] = Add<Text>("Label " + i, crashed.cg.transform);
			crashed.top_labels[i].text = labels[i];
		}
		crashed.push = new GameObject("Push Prompt");
		crashed.push.transform.parent = canvas;
		crashed.push.SetActive(false);

		// The timer is a root object outside the crash screen, so it keeps updating, and counting
		// level time, while the screen is inactive.
		timer = Add<TimerScript>("Timer", null);
		timer.crashed = screen;
		timer.tutorial = new GameObject("Tutorial");
		timer.tutorial.SetActive(false);
		timer.music = timer.gameObject.AddComponent<AudioSource>();
		timer.tracks = new AudioClip[]{ Clip("track 1"), Clip("track 2"), Clip("track 3") };
		timer.music.clip = timer.tracks[0];
		timer.music.Play();
		crashed.music = timer.music;
		crashed.timer_script = timer;
		crashed.ts = timer;

		car = Add<CarScript>("Car", null);
		crashed.player_script = car;
		game_camera = Add<Camera>("Main Camera", null);
		game_camera.transform.localPosition = new Vector3(0, 5, -10);
		crashed.cam_script = game_camera.gameObject.AddComponent<CameraScript>();
	}

	static float Number(string word){
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	// Runs frames; answers a scene load: the game scene is built anew, the title scene ends the run.
	static bool Frames(float seconds){
		// Frames are the seconds divided by 1/64, then rounded: wait 1 is 64 frames, and wait 0.02
		// rounds 1.28 to one frame. After each frame the code checks for a scene request.
		for( int i = 0; i < Mathf.RoundToInt(seconds / Time.deltaTime); i++ ){
			Engine.Frame();
			if( SceneManager.requested == 1 ){
				Console.WriteLine("scene: game, level " + TitleScript.levelIndex);
				// The frames still to run go to the new scene, whose request Build has reset to
				// -1.
				Build();
			} else if( SceneManager.requested == 0 ){
				Console.WriteLine("scene: title; the title screen is not part of this project");
				return false;
			}
		}
		return true;
	}

	public static bool Command(string line){
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if( w.Length == 0 ){ return true; }
		switch( w[0] ){
			case "crash":
				// Plays the given seconds with the screen hidden, then shows it. No frame runs
				// here, so the screen's scripts start on the next command's first frame.
				if( !Frames(Number(w[1])) ){ return false; }
				crashed.gameObject.SetActive(true);
				return true;
			case "wait":
				return Frames(Number(w[1]));
			case "tap":
				Input.mouse_down = true;
				// Presses the mouse where the crash screen's camera draws letter N. At 1280 by
				// 720, letter 0 at (-0.875, 0.5) maps to about (325, 540).
				Input.mousePosition = crashed.GetComponent<Camera>().WorldToScreenPoint(crashed.letters[int.Parse(w[1])].position);
				break;
			case "click":
				Input.mouse_down = true;
				Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
				break;
			case "touch":
				Touch touch = new Touch();
				touch.phase = TouchPhase.Began;
				touch.position = new Vector2(Number(w[1]), Number(w[2]));
				Input.touches.Add(touch);
				break;
			case "key":
				Input.key = w[1] == "escape" ? KeyCode.Escape : throw new FormatException();
				break;
			case "button":
				// A name that is not in this table throws KeyNotFoundException, which Main answers
				// with the usage line.
				Dictionary<string, Action> buttons = new Dictionary<string, Action>{
					["noads"] = crashed.NO_ADS, ["music"] = crashed.Music, ["leaderboard"] = crashed.Leaderboard,
					["intro"] = crashed.Intro, ["menu"] = crashed.Main_Menu };
				buttons[w[1]]();
				break;
			case "show":
				Show();
				break;
			default:
				throw new FormatException();
		}
		// Each input command runs one frame, so the scripts see the input before Engine.Frame
		// clears it. False means that frame asked for the title scene.
		return Frames(Time.deltaTime);
	}

	static string Name(Color c){
		// Returns the name of the first public static Color field equal to c. Otherwise it prints
		// r, g, b and a with up to two decimals: gray / 2 prints (0.25, 0.25, 0.25, 0.5).
		foreach( FieldInfo f in typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static) ){
			if( (Color)f.GetValue(null) == c ){ return f.Name; }
		}
		return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", c.r, c.g, c.b, c.a);
	}

	static void Show(){
		// Newlines are escaped so the text stays on one output line. A null text prints nothing
		// after the label.
		Console.WriteLine("text: " + crashed.textMesh.text?.Replace("\n", "\\n"));
		List<string> tiles = new List<string>();
		foreach( Renderer r in crashed.rend ){ tiles.Add(Name(r.materials[0].color)); }
		Console.WriteLine("tiles: " + string.Join(" ", tiles));
		List<string> top = new List<string>();
		for( int i = 0; i < 4; i++ ){
			// An icon counts as dimmed only when its colour is exactly gray / 2.
			top.Add(crashed.top_labels[i].text + ( crashed.top_icons[i].color == Color.gray / 2 ? " (dimmed)" : "" ));
		}
		Console.WriteLine("top: " + string.Join(", ", top));
		Console.WriteLine("alpha: top " + crashed.cg.alpha + ", side " + crashed.cg_side.alpha + ", music panel " + crashed.music_cg.alpha);
		Console.WriteLine("music: " + crashed.music.clip.name + ( crashed.music.isPlaying ? ", playing" : ", paused" ));
		Console.WriteLine("background: " + Name(game_camera.backgroundColor));
		Console.WriteLine("push prompt: " + ( crashed.push.activeSelf ? "shown" : "hidden" ));
		Console.WriteLine("levelIndex " + TitleScript.levelIndex + ", progressInt " + TitleScript.progressInt);
		List<string> saved = new List<string>();
		for( int i = 0; i < 8; i++ ){ saved.Add("NewRecord" + i + " " + PlayerPrefs.GetFloat("NewRecord" + i)); }
		foreach( string key in new[]{ "Progress Int", "AD_int", "PUSH_Status" } ){ saved.Add(key + " " + PlayerPrefs.GetInt(key)); }
		Console.WriteLine("saved: " + string.Join(", ", saved));
	}
}
