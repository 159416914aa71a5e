using UnityEngine;

public class TitleScript : MonoBehaviour {

	// The level being played; -1 sends the player to the title screen.
	public static int levelIndex;
	public static int progressInt;
}
