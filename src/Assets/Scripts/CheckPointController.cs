/*
 * Grants a checkpoint reward when an object tagged "ambulance" enters this trigger, then blocks
 * further rewards until three seconds after it leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckPointController : MonoBehaviour
{
    public GameManager GameManager;
    public CarController CarController;
    public GameObject Pointer;
    private int _colliderCounter;

    void Awake()
    {
        _colliderCounter = 0;
    }
    void OnTriggerEnter(Collider col)
    {
        // The counter lets only the first entry through; it stays at 1 until PointerReset clears
        // it, so re-entering within three seconds of leaving gives nothing.
        if(col.gameObject.tag == "ambulance" && _colliderCounter<1 )
        {
            GameManager.StartCoroutine(GameManager.IncreaseBonus());
            Achivements.instance.IncreaseCheckPoint();
            GameManager.ResetCheckList();
            _colliderCounter++;

        }
    }
    void OnTriggerExit(Collider col)
    {
        if(col.gameObject.tag == "ambulance")
        {
            StartCoroutine("PointerReset");
        }
    }
    IEnumerator PointerReset()
    {
        yield return new WaitForSeconds(3);
        _colliderCounter = 0;
    }
}
