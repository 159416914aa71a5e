/*
 * Runs the end-of-run screen on this camera object. OnEnable reads the stored best time for the
 * level and saves the new run time from TimerScript.lvlTimer when it is not lower. Crash then
 * starts the Refresh coroutine, which flips each letter in turn and colours it by that level's
 * saved record. While the wait flag is clear, Update shakes, zooms and pans the camera, blinks one
 * letter, shows the score text, and sends taps or clicks to SelectLevel, AD or Refresh. Restart,
 * Quit and Tutorial collapse the letters and deactivate the object. A PlayerPrefs counter in AD
 * decides whether to restart or broadcast Show_AD.
 */
using UnityEngine;
using System.Collections;

public class Crashed : MonoBehaviour {
	
	public TimerScript timer_script;
	public CameraScript cam_script;
	public CarScript player_script;
	/// <summary>
	/// Letter transforms indexed by level number; rend must have the same length and order, because
	/// every loop indexes rend with a bound of letters.Length. Material 0 carries the level colour
	/// and material 1 is switched between white and clear.
	/// </summary>
	public Transform[] letters;
	public Renderer[] rend;
	public TextMesh textMesh;
	public Transform textMesh_t;
	public Transform t;
	public Camera c;

	public AudioSource a;
	public AudioSource a_sparks;
	public AudioSource music;
	
	public GameObject push;
	/// <summary>
	/// Screen height from Start; presses above 90% of it are ignored by Update.
	/// </summary>
	private float s_height;

	/// <summary>
	/// Target orthographic size, from the aspect ratio in OnEnable: at 16:9 (1.778), 1.778 - 1.3 =
	/// 0.478, halved to 0.239, gives 1.2 - 0.239 = 0.961; at 4:3 the result is about 1.183.
	/// </summary>
	private float ar;
	
	public UnityEngine.UI.Button noads_button;
	
	public bool music_ui = false;
	public CanvasGroup music_cg;

	/// <summary>
	/// Best time read before saving, so PlayerScore can still compare it with new_time after
	/// OnEnable has written the new one.
	/// </summary>
	private float old_time;
	private float new_time;
	/// <summary>
	/// Level index captured at enable; SelectLevel compares taps against it to choose replay or
	/// level switch.
	/// </summary>
	private int current;
	/// <summary>
	/// Set only by PlayerScore; drives green letters and the background flicker in Update.
	/// </summary>
	private bool newRec;
	
	public AudioClip[] sounds;
	public int selected = 0;

	public TimerScript ts;
	
	private int i = 0;
	private Vector3 shakeV;
	/// <summary>
	/// Camera shake amplitude in degrees. Crash, Refresh, SelectLevel and Menu_Off raise it, and
	/// Update decays it by 2.5 per second down to 0.035.
	/// </summary>
	private float shakeMgt;
	private int y = 0;
	public Transform sparks;
	public int newrec_int = 0;
	
	private string recordName;
	
	public Color redColor;
	
	/// <summary>
	/// Letter index that Update flickers, or -1 for none; set to an unlocked level with no record
	/// that is not the level just played.
	/// </summary>
	private int blinked = -1;
	
	private RaycastHit hit;
	
	/// <summary>
	/// Blocks input while true; Update clears it on its own once it has been true for more than 2
	/// seconds.
	/// </summary>
	private bool wait;
	private float wait_timer;
	
	/// <summary>
	/// Set by Menu_Off so that Update stops driving the viewport and canvas alpha; Crash clears it.
	/// </summary>
	private bool off;
	
	private Vector3 offset;
	private float xOffset;
	private float yOffset;
	
	/// <summary>
	/// Counted by Off: calls 1 to 4 raise it to 4, and the fifth call shows push unless PUSH_Status
	/// is already 1.
	/// </summary>
	public int ad_counter = 0;
	/// <summary>
	/// Set by Intro so AD's restart takes the tutorial branch; Restart clears it when done.
	/// </summary>
	private bool with_intro;
	
	public Transform timer;
	
	
	/// <summary>
	/// World x of the selected letter, 0 when none is selected. It drives camera pan, text
	/// position, text size, shake roll, and whether an empty tap calls AD or Refresh.
	/// </summary>
	private float x;
	private float newFOV;
	
	private string newText;
	private int newZ;

	public float zRandom;
	/// <summary>
	/// Countdown in seconds until the next random background colour while a new record is shown.
	/// </summary>
	public float rec_float;
	private float g_float;
	
	public Transform t_ac;
	public CanvasGroup cg;
	public CanvasGroup cg_side;
	
	public TextMesh tm;
	
	public ParticleSystem ps;
	public ParticleSystem nr_ps;
	
	public UnityEngine.UI.Image[] top_icons;
	public UnityEngine.UI.Text[] top_labels;
	public int top_alpha = 0;
	public int side_alpha = 0;
	
	/// <summary>
	/// Target viewport x for Side_Menu_Update; -0.1 shifts the view for the side menu.
	/// </summary>
	public float rect_x;

	/// <summary>
	/// Start runs after the first OnEnable, so the values cached here are set again by later
	/// enables only where OnEnable or Crash repeat them.
	/// </summary>
	public void Start(){
		s_height = Screen.height;
		
		current = TitleScript.levelIndex;
		
		Refresh_Top_Menu();
	}
	
	public void NO_ADS(){
		// -99 makes AD restart directly without counting, and makes Refresh_Top_Menu dim icons 0
		// and 2.
		PlayerPrefs.SetInt("AD_int", -99);
		Refresh_Top_Menu();
	}
	
	/// <summary>
	/// The first press relabels the button "next" and fades music_cg in; later presses advance the
	/// track through ts.Music_Next and fade in again from 0. Crash restores the "music" label.
	/// </summary>
	public void Music(){
		if( !music_ui ){
			top_labels[3].text = "next";
			music_ui = true;
			StartCoroutine(Music_Alpha());
		} else {
			ts.Music_Next();
			music_cg.alpha = 0;
			StartCoroutine(Music_Alpha());
		}
	}

	public IEnumerator Music_Alpha(){
		// MoveTowards lands exactly on 1, so the loop ends; at 5 per second a fade from 0 takes
		// about 0.2 s.
		while ( music_cg.alpha != 1 ){
			music_cg.alpha = Mathf.MoveTowards(music_cg.alpha, 1, Time.deltaTime * 5);
			yield return null;
		}
	}
	
	public void Refresh_Top_Menu(){
		int ad_count = PlayerPrefs.GetInt("AD_int");
		
		// Color.gray / 2 halves every channel, including alpha, giving (0.25, 0.25, 0.25, 0.5).
		// Icon 1 is dimmed from level 4 upward, which is the same bound Intro checks.
		if( current > 3 ){
			top_icons[1].color = Color.gray / 2;
			top_labels[1].color = Color.gray / 2;
		} else {
			top_icons[1].color = Color.gray;
			top_labels[1].color = Color.gray;
		}
		if( ad_count != -99 ){
			top_icons[2].color = Color.gray;
			top_labels[2].color = Color.gray;
			
			top_icons[0].color = Color.gray;
			top_labels[0].color = Color.gray;
		} else {
			top_icons[2].color = Color.gray / 2;
			top_labels[2].color = Color.gray / 2;
			
			top_icons[0].color = Color.gray / 2;
			top_labels[0].color = Color.gray / 2;
		}
	}
	
	public void PlaySound(int index){
		a.clip = sounds[index];
		// Volume and pitch are randomised on every call; index must be within sounds.
		a.volume = Random.Range(0.75f, 1f);
		a.pitch = Random.Range(0.85f, 1f);
		a.Play();
	}
	
	public void Leaderboard(){
		// Reaches this object and its children, passing the selected level.
		BroadcastMessage("Show_Leaderboard", selected);
	}

	public void OnEnable(){
		t = transform;
		c = GetComponent<Camera>();
		// Computes ar as described on the field; wide screens get a smaller orthographic size.
		ar = 1.2f - Mathf.Clamp01(Screen.width * 1.0f / Screen.height - 1.3f) / 2;
		newrec_int = 0;
		
		current = TitleScript.levelIndex;
		recordName = "NewRecord" + current;
		// PlayerPrefs.GetFloat returns 0 for a missing key, so the first run on a level always
		// counts as a record. Example: best 12.3, run 15 → 15 is saved, old_time stays 12.3, and
		// PlayerScore reports a new record.
		old_time = PlayerPrefs.GetFloat(recordName);
		new_time = TimerScript.lvlTimer;
		
		// Record.
		
		if( old_time <= new_time ){ PlayerPrefs.SetFloat(recordName, new_time); }
		
		BroadcastMessage("Check_All");
		blinked = -1;
		
		PlaySound(0);
		zRandom = Random.Range(-5f, 5f);
		
		// Restores the upright rotation and full opacity on both materials before Crash recolours
		// the letters.
		for ( i = 0; i < letters.Length; i++ ){
			letters[i].eulerAngles = new Vector3(0, 180, 0);
			Color mat1_color = rend[i].materials[1].color;
			mat1_color.a = 1;
			rend[i].materials[1].color = mat1_color;
			Color mat0_color = rend[i].materials[0].color;
			mat0_color.a = 1;
			rend[i].materials[0].color = mat0_color;
		}
		
		Crash();
	}
	
	public void OnDisable(){
		// Resets the zoom so the next enable grows the view from 0.1 again; stopping coroutines
		// ends any letter sequence still running.
		c.orthographicSize = 0.1f;
		StopAllCoroutines();
	}
	
	/// <summary>
	/// Sets time warp to 0 and timeScale to 1, resets the music button, and calls PlayerScore
	/// before colouring, because the letter colour depends on newRec.
	/// </summary>
	public void Crash(){
		
		wait = true;
		
		Refresh_Top_Menu();
		
		TimerScript.time_warp = 0;
		Time.timeScale = 1;
		
		top_labels[3].text = "music";
		music_ui = false;
		music_cg.alpha = 0;
		
		newRec = false;
		PlayerScore();
		
		Time.timeScale = 1;
		newFOV = 0.1f;
		
		Color textMesh_color = textMesh.color;
		textMesh_color.a = 1;
		textMesh.color = textMesh_color;
		c.orthographicSize = 0.1f;
		TitleScript.progressInt = PlayerPrefs.GetInt("Progress Int");
		shakeMgt = 1.5f;
		// Hides material 1 and shows white letters, or green on a new record, until Refresh
		// reveals each letter.
		for ( i = 0; i < letters.Length; i++ ){ rend[i].materials[1].color = Color.clear; rend[i].materials[0].color = ( newRec == false ? Color.white : Color.green ); }
		
		
		for ( i = 0; i < letters.Length; i++ ){
			PlaySound(Random.Range(0, 2));
			// The int overload excludes its upper bound, so each tilt is a whole number from -5 to
			// 4 degrees.
			xOffset = Random.Range(-5, 5);
			yOffset = Random.Range(-5, 5);
			offset = new Vector3(xOffset, yOffset, 0);
			
			letters[i].eulerAngles = new Vector3(0, 180, 0) + offset;
			Vector3 letters_lp = letters[i].localPosition;
			letters_lp.y = Random.Range(0.5f, 0.55f);
			letters[i].localPosition = letters_lp;
		}
		
		off = false;
		StartCoroutine(Refresh());
	}

	/// <summary>
	/// Reveals the letters one by one, 0.05 s apart, and clears any selection by setting x to 0. It
	/// clears wait when it finishes.
	/// </summary>
	public IEnumerator Refresh(){
		
		wait = true;
		Side_Menu(false);
		textMesh.text = string.Empty;
		newFOV = ar;
		
		PlayerScore();
		a_sparks.pitch = Random.Range(0.75f, 1.25f);
		a_sparks.Play();
		sparks.GetComponent<ParticleSystem>().Play();
		
		x = 0;
		shakeMgt = Random.Range(0.75f, 1.25f);
		float step = Random.Range(0.25f, 0.75f);
		
		zRandom = Random.Range(-5f, 5f);
		
		for ( i = 0; i < letters.Length; i++ ){
			PlaySound(Random.Range(0, 2));
			
			// Random.Range(-1, 1) yields -1 or 0 and Mathf.Sign(0) is 1, so the tilt is ±10 to 19
			// degrees, with either sign equally likely.
			xOffset = Mathf.Sign(Random.Range(-1, 1)) *Random.Range(10, 20);
			yOffset = Mathf.Sign(Random.Range(-1, 1)) *Random.Range(10, 20);
			offset = new Vector3(xOffset, yOffset, 0);
			
			rend[i].materials[1].color = Color.white;
			if( newRec ){ rend[i].materials[0].color = Color.green; }
			else { letters[i].eulerAngles = new Vector3(0, 180, 0); }
			Vector3 letters_lp = letters[i].localPosition;
			letters_lp.y = Random.Range(0.5f, 0.55f);
			letters[i].localPosition = letters_lp;
			yield return new WaitForSeconds(0.05f);
			letters[i].eulerAngles = new Vector3(0, 180, 0) + offset;
			rend[i].materials[1].color = Color.white;
			
			// Unlocking happens inside this loop. Example: progressInt 2 and NewRecord2 = 35 →
			// progress becomes 3, so letter 3 passes this check on the next iteration and is not
			// coloured black.
			if( i <= TitleScript.progressInt ){
				float record = PlayerPrefs.GetFloat("NewRecord" + i);
				if( record > 30 ){
					if( PlayerPrefs.GetInt("Progress Int") < (i + 1) ){
						PlayerPrefs.SetInt("Progress Int", (i + 1));
						
						TitleScript.progressInt = (i + 1);
					}	
				}
				
				// Colours: 60 or more is yellow; otherwise cyan. A zero record also makes the
				// letter a blink candidate, and the last such level wins.
				if( record >= 60 ){ rend[i].materials[0].color = Color.yellow; }
				else {
					if( record != 0 ){ rend[i].materials[0].color = Color.cyan; }
					else {
						rend[i].materials[0].color = Color.cyan;
						if( i != TitleScript.levelIndex ){ blinked = i; }
					}
				}
			}
			else { rend[i].materials[0].color = Color.black; }
		}
		
		wait = false;
	}
	
	public void PlayerScore(){
		newRec = false;
		
		// Splits seconds into whole and hundredths with zero padding. Example: 12.5 → whole 12,
		// floor(1250) - 1200 = 50, shown as "12:50"; 3.07 shows as "03:07".
		float old_time_whole = Mathf.Floor(old_time);
		float old_time_hundredths = Mathf.Floor(old_time *100) - (old_time_whole *100);
		string old_time_hundredths_txt = null;
		if( old_time_hundredths < 10 ){ old_time_hundredths_txt = "0"; }
		
		string old_time_whole_txt = null;
		if( old_time_whole < 10 ){ old_time_whole_txt = "0"; }
		
		float new_time_whole = Mathf.Floor(new_time);
		float new_time_hundredths = Mathf.Floor(new_time *100) - (new_time_whole *100);
		string new_time_hundredths_txt = null;
		if( new_time_hundredths < 10 ){ new_time_hundredths_txt = "0"; }
		
		string new_time_whole_txt = null;
		if( new_time_whole < 10 ){ new_time_whole_txt = "0"; }
		
		// On level 0, a run with fewer than 8 whole seconds shows a hint instead of the time.
		if( TitleScript.levelIndex == 0 && new_time_whole < 7.5f ){
			newText = "tap on black";
		}
		else {
			// A tie counts as a new record, matching the save rule in OnEnable. The stored best is
			// wrapped in a rich text colour tag.
			if( old_time > new_time ){
				newText = "time " 
					+ new_time_whole_txt + new_time_whole + ":"
					+ new_time_hundredths_txt + new_time_hundredths + "<color=cyan>/"
					+ old_time_whole_txt + old_time_whole + ":"
					+ old_time_hundredths_txt + old_time_hundredths + "</color>";
			} else {
				newText = "new record " 
					+ new_time_whole_txt + new_time_whole + ":"
					+ new_time_hundredths_txt + new_time_hundredths;
				newRec = true;
				nr_ps.Play();
			}
		}
		
		// Writes the static colours CameraScript reads; Update keeps changing bc while newRec
		// holds.
		if( newRec == true ){
			CameraScript.tc = Color.green;
			CameraScript.bc = new Color(1, 0.25f, 0);
		} else {
			CameraScript.tc = Color.blue;
			CameraScript.bc = Color.red;
		}
	}
	
	/// <summary>
	/// Uses the hit stored by the raycast in Update, so it is only called right after a successful
	/// cast.
	/// </summary>
	public void SelectLevel(){
	
		wait = true;
		
		textMesh.text = string.Empty;
		textMesh.lineSpacing = 0;
		CameraScript.tc = Color.gray;
		
		shakeMgt += Random.Range(0f, 0.25f);
		
		Transform hit_t = hit.transform;
		
		// Green marks the letter already selected. Tapping it again replays through AD if it is
		// the level just played; otherwise it stores the new level index and runs Ending and Quit.
		if( hit_t.GetComponent<Renderer>().materials[0].color == Color.green ){
			PlaySound(1);
			for ( y = 0; y < letters.Length; y++ ){
				if( hit_t == letters[y] ){
					if( y != current ){
						TitleScript.levelIndex = y;
						cam_script.StartCoroutine("Ending");
						StartCoroutine(Quit());
						return;
					} else { AD(); return; }
				}
			}
		}
		
		// Gray marks a selected locked letter, and tapping it again clears the selection through
		// Refresh.
		if( hit_t.GetComponent<Renderer>().materials[0].color == Color.gray ){
			StartCoroutine(Refresh());
		} else {
			for ( y = 0; y < letters.Length; y++ ){
				
				// Returns any previous selection to its record colour before the new selection is
				// applied below.
				if( rend[y].materials[0].color == Color.green || rend[y].materials[0].color == Color.gray ){
					xOffset = Mathf.Sign(Random.Range(-1, 1)) *Random.Range(10, 20);
					yOffset = Mathf.Sign(Random.Range(-1, 1)) *Random.Range(10, 20);
					offset = new Vector3(xOffset, yOffset, 0);
					
					letters[y].localEulerAngles = new Vector3(0, 180, 0) + offset;
					rend[y].materials[1].color = Color.white;
					
					if( y <= TitleScript.progressInt ){
						float record = PlayerPrefs.GetFloat("NewRecord" + y);
						
						if( record >= 60 ){ rend[y].materials[0].color = Color.yellow; }
						else {
							if( record != 0 ){
								rend[y].materials[0].color = Color.cyan;
							}
							else {
								rend[y].materials[0].color = Color.cyan;
								if( y != TitleScript.levelIndex ){ blinked = y; }
							}
						}
					}
					else { rend[y].materials[0].color = Color.black; }
				}
				
				// Selects the tapped letter: tilts it, pans toward its x, and zooms in 0.2 tighter
				// than ar.
				if( hit_t == letters[y] ){
					PlaySound(2);
					Side_Menu(true);
					letters[y].eulerAngles = new Vector3(10, 180, 0);
					rend[y].materials[1].color = Color.white;
					
					x = letters[y].position.x;
					
					newFOV = ar - 0.2f;
					
					if(y <= TitleScript.progressInt){
						selected = y;
						
						rend[y].materials[0].color = Color.green;
						string recName = "NewRecord" + y;
						float rec = PlayerPrefs.GetFloat(recName);
						
						// Shows "current" for the level just played, the best time for other
						// levels with a record, and "new" when the stored value is 0.
						if( rec > 0){
							if( y == current ){ newText = "^\ncurrent"; }
							else {
								float rec_whole = Mathf.Floor(rec);
								float rec_hundredths = Mathf.Floor(rec *100) - (rec_whole *100);
								string rec_hundredths_txt = null;
								if( rec_hundredths < 10 ){ rec_hundredths_txt = "0"; }
								
								string rec_whole_txt = null;
								if( rec_whole < 10 ){ rec_whole_txt = "0"; }
								
								newText = "^\nbest " + rec_whole_txt + rec_whole + ":" + rec_hundredths_txt + rec_hundredths;
							}
						}
						else { newText = "^\nnew"; }
					} else {
						rend[y].materials[0].color = Color.gray;
						
						newText = "^\nlocked";
					}
				}
			}
			
			wait = false;
		
		}	
	}
	
	/// <summary>
	/// AD_int counts restarts down. Example: 2 → 1 and restart; 0 → reset to 5, pause music and
	/// broadcast Show_AD. A missing key reads 0, so the first call shows the ad. On that path wait
	/// stays set until Off or the 2 s timeout in Update.
	/// </summary>
	public void AD(){
		wait = true;
		
		int ad_count = PlayerPrefs.GetInt("AD_int");
		
		if( ad_count != -99 ){
			if( ad_count > 0 ){
				ad_count -= 1;
				StartCoroutine(Restart(with_intro));
			} else {
				ad_count = 5;
				
				Debug.Log("It's showtime!");
				music.Pause();
				BroadcastMessage("Show_AD");
			}
			
			PlayerPrefs.SetInt("AD_int", ad_count);
			
		} else { StartCoroutine(Restart(with_intro)); }
	}
	
	public void Off(){
		// PUSH_Status set to 1 stops push from being shown again, while the counter keeps rising.
		if( ad_counter >= 4 && PlayerPrefs.GetInt("PUSH_Status") != 1 ){
			push.SetActive(true);
			ad_counter = 0;
			PlayerPrefs.SetInt("PUSH_Status", 1);
		} else { ad_counter += 1; }
		
		wait = false;
	}
	
	/// <summary>
	/// Flashes each letter white for 0.025 s and then hides it. After that it either restarts the
	/// player and the timer, or starts New_Tutorial for the intro path. Deactivating the object
	/// runs OnDisable, which ends the coroutines.
	/// </summary>
	public IEnumerator Restart(bool intro){
		wait = true;
		Menu_Off();
		
		nr_ps.Stop();
		
		if( music.isPlaying == false ){ music.Play(); }
		
		for ( i = 0; i < letters.Length; i++ ){
			PlaySound(Random.Range(0, 2));
			rend[i].materials[1].color = Color.white;
			rend[i].materials[0].color = Color.white;
			yield return new WaitForSeconds(0.025f);
			rend[i].materials[1].color = Color.clear;
			letters[i].eulerAngles = new Vector3(0, 180, 0);
		}
		
		if( intro == false ){
			yield return new WaitForSeconds(0.025f);
			ps.Emit(5);
			yield return new WaitForSeconds(0.05f);
			player_script.Restart();
			ts.Go();
		} else {
			yield return new WaitForSeconds(0.1f);
			timer_script.StartCoroutine("New_Tutorial");
			player_script.Restart();
		}
		
		with_intro = false;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Same collapse as Restart but with music paused and no restart; every caller in this file
	/// starts Ending on cam_script first.
	/// </summary>
	public IEnumerator Quit(){
		wait = true;
		Menu_Off();
		
		nr_ps.Stop();
		
		music.Pause();
		
		for ( i = 0; i < letters.Length; i++ ){
			PlaySound(Random.Range(0, 2));
			rend[i].materials[1].color = Color.white;
			rend[i].materials[0].color = Color.white;
			yield return new WaitForSeconds(0.025f);
			rend[i].materials[1].color = Color.clear;
			letters[i].eulerAngles = new Vector3(0, 180, 0);
		}
		
		gameObject.SetActive(false);
	}

	public void Intro(){
		// Uses the same level bound that dims top icon 1.
		if( wait == false && current < 4 ){
			with_intro = true;
			AD();
		}
	}
	
	/// <summary>
	/// Same as the intro path of Restart, but without the music, AD or with_intro handling.
	/// </summary>
	public IEnumerator Tutorial(){
		wait = true;
		Menu_Off();
		
		nr_ps.Stop();
		
		for ( i = 0; i < letters.Length; i++ ){
			PlaySound(Random.Range(0, 2));
			rend[i].materials[1].color = Color.white;
			rend[i].materials[0].color = Color.white;
			yield return new WaitForSeconds(0.025f);
			rend[i].materials[1].color = Color.clear;
			letters[i].eulerAngles = new Vector3(0, 180, 0);
		}

		yield return new WaitForSeconds(0.100f);
		
		timer_script.StartCoroutine("New_Tutorial");
		player_script.Restart();
		
		gameObject.SetActive(false);
	}

	public void Update(){
		
		// Acts as a watchdog, so input is never blocked for more than about 2 seconds.
		if( wait == false ){ wait_timer = 0; }
		else {
			wait_timer += Time.deltaTime;
			if( wait_timer > 2 ){ wait = false; wait_timer = 0; }
		}
		
		if( newRec == true ){
			if( rec_float > 0 ){ rec_float -= Time.deltaTime; }
			else {
				rec_float = Random.Range(0.02f, 0.25f);
				// Range works with reversed bounds, so red is 0.75 to 1 and green is 0 to 0.25.
				CameraScript.bc = new Color(Random.Range(1.0f, 0.75f), Random.Range(0.25f, 0.0f), 0);
			}
		}
		
		if( off == false ){ Side_Menu_Update(); }
		
		if( x == 0 ){ textMesh.characterSize = 0.02f; }
		else { textMesh.characterSize = 0.015f; }
		
		// The roll includes x times 10, so selecting a letter at x = 0.3 adds 3 degrees on top of
		// zRandom and the jitter.
		shakeV = new Vector3(Random.Range(-shakeMgt, shakeMgt), 180 + Random.Range(-shakeMgt, shakeMgt), zRandom + (x *10) + Random.Range(-shakeMgt, shakeMgt));
		
		c.orthographicSize = Mathf.Lerp(c.orthographicSize, newFOV, Time.deltaTime * 15);
		Vector3 t_pos = t.position;
		// The camera pans to 40% of the selected letter's x, while the text follows x exactly.
		t_pos.x = Mathf.Lerp(t.position.x, x /2.5f, Time.deltaTime * 5);
		t.position = t_pos;
		t.eulerAngles = shakeV;
		
		
		// From the 1.5 set in Crash, the decay reaches the 0.035 floor in about 0.59 s.
		if( shakeMgt > 0.035f ){ shakeMgt -= Time.deltaTime * 2.5f; }
		else { shakeMgt = 0.035f; }
		
		Vector3 textMesh_pos = textMesh_t.position;
		textMesh_pos.x = x;
		textMesh_t.position = textMesh_pos;
		
		textMesh.lineSpacing = Mathf.Lerp(textMesh.lineSpacing, 0.5f, Time.deltaTime * 7.5f);
		
		if( wait == false ){
			
			if( Input.GetKeyDown(KeyCode.Escape) ){
				TitleScript.levelIndex = -1;
				cam_script.StartCoroutine("Ending");
				StartCoroutine(Quit());
			}
			
			if( newText != "^\nnew" ){
				if( blinked > -1 ){
					// The int Range gives 0 or 1 for each of red and blue, so every frame the
					// letter is black, red, blue or magenta.
					letters[blinked].GetComponent<Renderer>().materials[0].color = new Color(Random.Range(0, 2), 0, Random.Range(0, 2));
				}
			}
			
			// Set every frame while input is open, so the glitch text from TextGlitch only shows
			// while waiting.
			textMesh.text = newText;
			
			
			if( Input.touchCount > 0 ){
				Touch touch = Input.GetTouch(0); 
				
				if( touch.phase == TouchPhase.Began ){
					
					if( touch.position.y < s_height *0.9f ){
						if( !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId) ){
							// Casts from the touch's world point along -Z for up to 10 units. A
							// miss with nothing selected calls AD; a miss with a selection calls
							// Refresh.
							if( Physics.Raycast(c.ScreenToWorldPoint(Input.GetTouch(0).position), -Vector3.forward, out hit, 10) ){
								SelectLevel();
							} else {
								if( x == 0 ){ AD(); }
								else { StartCoroutine(Refresh()); }
							}
						}
					}
				}

			} else {
				// The mouse path is used only when there are no touches.
				if( Input.GetMouseButtonDown(0) ){
					if( Input.mousePosition.y < s_height *0.9f ){
						if( !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() ){
							if( Physics.Raycast(c.ScreenToWorldPoint(Input.mousePosition), -Vector3.forward, out hit, 10) ){
								SelectLevel();
							} else {
								if( x == 0 ){ AD(); }
								else { StartCoroutine(Refresh()); }
							}
						}
					}
				}
			}

		} else {
			TextGlitch();
		}
	}
	
	public void TextGlitch(){
		g_float += Time.deltaTime *20;
		
		// RoundToInt rounds 0.5 to 0, so the text changes once g_float passes 0.5, about every
		// 0.025 s.
		if( Mathf.RoundToInt(g_float) > 0.5f ){
			textMesh.text = "%" + Random.Range(0f, 100f).ToString();
			g_float = 0;
		}
	}
	
	public void Main_Menu(){
		TitleScript.levelIndex = -1;
		cam_script.StartCoroutine("Ending");
		StartCoroutine(Quit());
	}
	
	/// <summary>
	/// Only sets targets; Side_Menu_Update moves the viewport and the alphas toward them each frame
	/// while off is false.
	/// </summary>
	public void Side_Menu(bool side){
		
		if( side == true ){ BroadcastMessage("Update_Icons"); }
		rect_x = (side == false ? 0 : -0.1f);
		
		top_alpha = (side == false ? 1 : 0);
		side_alpha = (side == false ? 0 : 1);
		
		cg.interactable = (side == false);
		cg.blocksRaycasts = (side == false);
		
		cg_side.interactable = (side == true);
		cg_side.blocksRaycasts = (side == true);
	}
	
	public void Side_Menu_Update(){
	
		Rect c_rect = c.rect;
		// The viewport moves 1 unit per second, so the 0.1 shift takes 0.1 s; the alphas fade at 5
		// per second.
		c_rect.x = Mathf.MoveTowards(c.rect.x, rect_x, Time.deltaTime);
		c.rect = c_rect;
		
		cg.alpha = Mathf.MoveTowards(cg.alpha, top_alpha, Time.deltaTime * 5);
		cg_side.alpha = Mathf.MoveTowards(cg_side.alpha, side_alpha, Time.deltaTime * 5);
	}
	
	/// <summary>
	/// Hides the menus, the viewport shift and the text at once, and sets off so that Update does
	/// not bring them back.
	/// </summary>
	public void Menu_Off(){
		off = true;
		cg.alpha = 0;
		cg_side.alpha = 0;
		
		cg.interactable = false;
		cg.blocksRaycasts = false;
		cg_side.interactable = false;
		cg_side.blocksRaycasts = false;
		
		Rect c_rect = c.rect;
		c_rect.x = 0;
		c.rect = c_rect;
		
		Color textMesh_color = textMesh.color;
		textMesh_color.a = 0;
		textMesh.color = textMesh_color;
		
		shakeMgt = Random.Range(0.5f, 0.75f);
	}
	
	/// <summary>
	/// Runs the menu switch in sequence rather than all at once. Opening the side menu hides the
	/// top group, slides the viewport, then fades the side group in at 7.5 per second. Closing it
	/// hides the side group, slides back, then fades the top group in.
	/// </summary>
	public IEnumerator Top_Menu(bool side){
	
		wait = true;
		float new_x;
		int top_a;
		int side_a;
		
		if( side == false ){
			Debug.Log("SIDE");
			
			new_x = 0;
			top_a = 1;
			side_a = 0;
			
			cg.interactable = true;
			cg.blocksRaycasts = true;
			
			cg_side.interactable = false;
			cg_side.blocksRaycasts = false;
		}
		else {
			Debug.Log("TOP");
			BroadcastMessage("Update_Icons");
			
			new_x = -0.1f;
			top_a = 0;
			side_a = 1;
			
			cg.interactable = false;
			cg.blocksRaycasts = false;
			
			cg_side.interactable = true;
			cg_side.blocksRaycasts = true;
		}
		
		if( side == true ){
			cg.alpha = top_a;
			while ( c.rect.x != new_x ){
				Rect c_rect = c.rect;
				c_rect.x = Mathf.MoveTowards(c.rect.x, new_x, Time.deltaTime);
				c.rect = c_rect;
				yield return null;
			}
			
			while ( cg_side.alpha != side_a ){
				cg_side.alpha = Mathf.MoveTowards(cg_side.alpha, side_a, Time.deltaTime * 7.5f);
				yield return null;
			}
		} else {
			cg_side.alpha = side_a;
			while ( c.rect.x != new_x ){
				Rect c_rect = c.rect;
				c_rect.x = Mathf.MoveTowards(c.rect.x, new_x, Time.deltaTime);
				c.rect = c_rect;
				yield return null;
			}
			
			while ( cg.alpha != top_a ){
				cg.alpha = Mathf.MoveTowards(cg.alpha, top_a, Time.deltaTime * 7.5f);
				yield return null;
			}
		}
		
		wait = false;
	}
}
