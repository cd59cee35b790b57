/*
 * Asks the scene's GameManager to add a road whenever an object named Ambulance enters this
 * trigger.
 */
using UnityEngine;

public class AddRoad : MonoBehaviour {

	private GameManager _gameManager;

	void Awake()
	{
		_gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	public void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.name == "Ambulance")
		{
			_gameManager.AddRoad();
		}
	}
}
