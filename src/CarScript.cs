/*
 * Puts the car back where it stood when its script first ran.
 */
using UnityEngine;

public class CarScript : MonoBehaviour {

	private Vector3 start_position;

	public void Start(){
		start_position = transform.position;
	}

	public void Restart(){
		transform.position = start_position;
	}
}
