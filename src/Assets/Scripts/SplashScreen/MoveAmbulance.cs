/*
 * Shows one of the first three ambulance objects at random and drives the Transform backwards,
 * faster at each step, until it passes z = -80, then destroys this object.
 */
using UnityEngine;
using System.Collections;

public class MoveAmbulance : MonoBehaviour {

    public Transform Transform;
    public GameObject[] Ambulances;

    public float Speed;

	void Awake () {

        // The upper bound is exclusive, so the index is 0, 1 or 2.
        int rand = Random.Range(0,3);

        StartCoroutine("Movement");


        ActivateAmbulance(rand);
	}

    void ActivateAmbulance(int rand)
    {
        int length = Ambulances.Length;
        for (int i = 0; i < length; i++)
        {
            Ambulances[i].SetActive(false);
        }

        Ambulances[rand].SetActive(true);
    }
	
    IEnumerator Movement()
    {
        while (true)
        {
            Transform.Translate(Vector3.forward * -Speed * Time.deltaTime);

            // Speed grows by one per step, not per second, so acceleration depends on how often
            // steps run.
            Speed++;
            if (Transform.position.z < -80)
            {
                Destroy(gameObject);
            }
            yield return new WaitForSeconds(0.01f);
        }

    }
}
