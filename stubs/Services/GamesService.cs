// Stand-in for the games service (leaderboards and achievements, behind a sign-in): it prints what is asked of it.
using UnityEngine;

public class GamesService : MonoBehaviour {

	public void Show_Leaderboard(int level){
		Debug.Log("games service: leaderboard of level " + level);
	}

	public void Check_All(){
		Debug.Log("games service: check all achievements");
	}

	public void Update_Icons(){
		Debug.Log("games service: update icons");
	}
}
