/*
 * Patrol tweens this object over three seconds to a fixed rotation, 20 units past the car along z.
 */
using UnityEngine;
using System.Collections;

public class CameraSwing : MonoBehaviour {

	    public Transform car;
	
		public IEnumerator Patrol()
		{
			iTween.RotateTo(gameObject, new Vector3(35, 180,0), 3);
			iTween.MoveTo(gameObject, new Vector3(0, 10,car.transform.position.z + 20), 3);
			yield return new WaitForSeconds(3);

		}
}
