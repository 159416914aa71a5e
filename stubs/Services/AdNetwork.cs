// Stand-in for the ad network: its interstitial shows and closes at once, calling the crash screen's Off() as the network's close callback does.
using UnityEngine;

public class AdNetwork : MonoBehaviour {

	public void Show_AD(){
		Debug.Log("ad network: interstitial shows and closes");
		GetComponent<Crashed>().Off();
	}
}
