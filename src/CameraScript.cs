using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class CameraScript : MonoBehaviour {

	public static Color tc;
	public static Color bc;

	private Camera c;

	public void Start(){
		c = GetComponent<Camera>();
	}

	public void Update(){
		c.backgroundColor = bc;
	}

	// Waits for the crash screen's closing animation, then loads the title scene for -1, else the game scene.
	public IEnumerator Ending(){
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene(TitleScript.levelIndex == -1 ? 0 : 1);
	}
}
