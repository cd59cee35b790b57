/*
 * Destroys its game object one second after it starts.
 */
using UnityEngine;
using System.Collections;

public class BrakeTrackLifeTime : MonoBehaviour {
	void Start () {
		StartCoroutine("CleanTrack");
	}

	IEnumerator CleanTrack(){
		yield return new WaitForSeconds(1);
		Destroy(this.gameObject);
	}
}
