/*
 * Drives one traffic car. A per-frame movement coroutine pushes the car along its own forward
 * axis. A decision loop chooses whether to steer into a neighbouring lane, speed up briefly, or
 * hold, using the ambulance position and lane occupancy from LaneCapacityControl. The lane comes
 * from _roadPieceNumber % 3, and a lane change is a timed yaw out and back, so the forward
 * translation drifts the car sideways. _isCoroutineWorks is a shared lock that keeps a lane change
 * and a speed-up from overlapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIController : MonoBehaviour {

	private LaneCapacityControl _laneCheck;

	private GameManager _gameManager;

	/// <summary>
	/// Lane-change stop lines on x; ReplaceTheCar stops steering once the car passes one of these
	/// or MidX.
	/// </summary>
	private float RightX = 3.6f;
	private float LefttX = -3.6f;


	public float Speed;
	private int _roadPieceNumber;
	private Transform _transform;
	/// <summary>
	/// Set while ReplaceTheCar or SpeedUp runs; every decision path checks it before starting
	/// another manoeuvre.
	/// </summary>
	private bool _isCoroutineWorks;
	private float waitTime;
	private float _roadLimit;
	private Renderer _renderer;
	/// <summary>
	/// Speed as captured in Awake; Reset and CrashEffect restore from it, and later SetSpeed calls
	/// leave it unchanged.
	/// </summary>
	private float _speedContainer;
	private bool _isCrashed;
	private AISpawnController _aiSpawnController;
	private Transform _ambulanceTransform; 
	private float MidX;
	public AiSignals AiSignalsRef;
	/// <summary>
	/// Zero selects RudeBehaviour. Any other value is the percent chance, compared with
	/// Random.Range(0,100), that the car reacts when the ambulance is at _roadPieceNumber - 3. For
	/// example, 30 reacts on about 30 percent of rolls.
	/// </summary>
	private int _aiDecisionTolerence;
	private float _movementPower;
	private int _carId;
	public AudioClip EngineSound;
	/// <summary>
	/// Loop condition of CheckForAmbulance.
	/// </summary>
	private bool _isActive;

	public void SetCarId(int id)
	{
		_carId = id;
	}

	public int GetCarId()
	{
		return _carId;
	}

	public void SetSpeed(float spd)
	{
		Speed = spd;
	}

	public float GetSpeed()
	{
		return Speed;
	}

	void Awake()
	{
		// Must run before AICoroutineStarter below, which picks the decision loop from this value.
		ActiveSensitivity(PlayerPrefs.GetInt("AISensivity"));
		_movementPower = 1.5f;
		_isCrashed = false;
		_speedContainer = Speed;
		_renderer = GetComponentInChildren<Renderer>();

		_gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		_aiSpawnController = GameObject.Find("Cars").GetComponent<AISpawnController>();

		_ambulanceTransform = GameObject.Find("Ambulance").GetComponent<Transform>();
		// One unit inside the GameManager limit; for a limit of 5, CheckRoadLimit clamps x to plus
		// or minus 4.
		_roadLimit = _gameManager.GetRoadLimit() - 1f;
		// 1.5 is above 1, so ReplaceTheCar uses its 1.5 degree steps and allows its early finish.
		waitTime =  1.5f;
		_isCoroutineWorks = false;
		_transform = transform;
		_laneCheck = GameObject.Find("RoadPieces").GetComponent<LaneCapacityControl>();

		_isActive = true;

		AICoroutineStarter();
	}

	private void AICoroutineStarter()
	{
		if(_aiDecisionTolerence == 0)
		{
			StartCoroutine(RudeBehaviour());
		}
		else
		{
			StartCoroutine("CheckForAmbulance");
		}
	}


	/// <summary>
	/// Brings a reused car back after it was deactivated. Deactivating a GameObject stops its
	/// coroutines, so movement and the decision loop are started again here. The road piece is set
	/// to 170 until SetRoadPieceNumber supplies another value. The normal shader undoes any crash
	/// flash.
	/// </summary>
	public void Reset()
	{
		Speed = _speedContainer;
		_isCrashed = false;
		_isCoroutineWorks = false;
		_isActive = true;
		StopCoroutine("ReplaceTheCar");
		_transform.localEulerAngles = new Vector3(0f,0f,0f);
		StartCoroutine("AiMovement");
		AICoroutineStarter();
		_roadPieceNumber = 170;
		_renderer.material.shader = Shader.Find("Mobile/Diffuse");
	}

	private void ActiveSensitivity(int sens)
	{
		_aiDecisionTolerence = sens;
	}

	/// <summary>
	/// The tag decides the outcome: another car starts the crash flash, and an ambulance ahead in z
	/// halts this car. The Destroyer retires the car once per round, guarded by the GameManager
	/// check list.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.tag == "car")
		{
			_isCrashed = true;
			StartCoroutine("SimpleCrashEffect",0.1f);
		}
		if(col.gameObject.tag == "ambulance")
		{
			
			if (_transform.position.z < col.gameObject.transform.position.z)
			{
				Speed = 0;
			}
			
		}
		// Crashed cars are skipped here because SimpleCrashEffect reports to ResetCarPositions
		// itself; reporting twice would advance the spawner's counter twice.
		if(col.gameObject.tag == "Destroyer" && !_gameManager.GetCheckList(_carId) && !_isCrashed)
		{
			PlayEngineSound();
			_aiSpawnController.ResetCarPositions();
			_gameManager.SetCheckList(_carId);
			gameObject.SetActive(false);
		}
		
	}

	private void PlayEngineSound()
	{
		// The clip is placed at the ambulance position, not at this car.
		AudioSource.PlayClipAtPoint(EngineSound, _ambulanceTransform.position);
	}

	/// <summary>
	/// Stops the car and flashes it by swapping shaders on and off four times, each half lasting
	/// wait seconds (0.1 gives 0.8 s). It then reports to the spawner and deactivates the car.
	/// </summary>
	IEnumerator SimpleCrashEffect (float wait) 
	{
		Speed = 0f;
		StopCoroutine("ReplaceTheCar");
		_isCrashed = true;

		int i = 0;
		while (i < 4) 
		{
			_renderer.material.shader = Shader.Find("Mobile/Particles/Additive");

			yield return new WaitForSeconds(wait);

			_renderer.material.shader = Shader.Find("Mobile/Diffuse");

			yield return new WaitForSeconds(wait);

			i++;
        }

        _aiSpawnController.ResetCarPositions();

        gameObject.SetActive(false);



	}

	/// <summary>
	/// Waits 0.1 s, then runs four 0.6 s flash cycles, about 2.5 s in all. It restores the stored
	/// speed before reporting and deactivating.
	/// </summary>
	IEnumerator CrashEffect (float angle) 
	{
		_isCrashed = true;

		Speed = 0f;

		yield return new WaitForSeconds(0.1f);

		int i = 0;
		while (i < 4) 
		{
			_renderer.material.shader = Shader.Find("Mobile/Particles/Additive");

			yield return new WaitForSeconds (0.3f);

			_renderer.material.shader = Shader.Find("Mobile/Diffuse");
			yield return new WaitForSeconds(0.3f);

			i++;
        }

        Speed = _speedContainer;

        _aiSpawnController.ResetCarPositions();

        gameObject.SetActive(false);
	}

	/// <summary>
	/// Yaws by angle once, then rolls 5 degrees every 0.05 s for 100 steps, 500 degrees over about
	/// 5 s.
	/// </summary>
	IEnumerator RotateToSpace(float angle)
	{
		_transform.Rotate(Vector3.up,angle);

		int i = 0;
		while (i < 100) 
		{
			yield return new WaitForSeconds(0.05f);
			_transform.Rotate(Vector3.forward,5);

			i++;
        }
	}

	/// <summary>
	/// Speed rises by 10 over ten 0.01 s steps and the car flashes for wait seconds. Speed then
	/// drops by 10 again, so the net change is zero. If a crash happened in the meantime, speed is
	/// zeroed instead. A car that is already crashed does nothing.
	/// </summary>
	public IEnumerator SmallCrashEffect (float wait)
	{
		if (_isCrashed) {

			yield break;
		}

		int i = 0;
		while (i < 10) 
		{
			Speed++;
			yield return new WaitForSeconds(0.01f);
			i++;
        }

		_renderer.material.shader = Shader.Find("Mobile/Particles/Additive");

		yield return new WaitForSeconds(wait);

		_renderer.material.shader = Shader.Find("Mobile/Diffuse");

		if (!_isCrashed) 
		{
			int j = 0;
			while (j < 10) 
			{
				Speed--;
				yield return new WaitForSeconds(0.01f);
				j++;
            }
		}

		else 
		{
			Speed = 0f;
		}
	}

	public void SetRoadPieceNumber(int value)
	{
		_roadPieceNumber = value;
	}

	/// <summary>
	/// Moves along the car's local forward axis, so any yaw from ReplaceTheCar becomes sideways
	/// drift. The 0.0005 s wait is shorter than a frame, so this effectively steps once per frame,
	/// scaled by deltaTime.
	/// </summary>
	public IEnumerator AiMovement()
	{
		WaitForSeconds wait = new WaitForSeconds (0.0005f);
		
		while(true) 
		{
			_transform.Translate((Vector3.forward * Speed) * Time.deltaTime);

			if(!_isCrashed) 
			{
				CheckRoadLimit();
			}
			 
			yield return wait ;
		}
	}

	private void CheckRoadLimit()
	{
		if (_transform.position.x > _roadLimit) {

			_transform.position = new Vector3 (_roadLimit, _transform.position.y, _transform.position.z);

		}

		if (_transform.position.x < -_roadLimit) {

			_transform.position = new Vector3 (-_roadLimit, _transform.position.y, _transform.position.z);

		}
	}

	/// <summary>
	/// Helper for the middle lane. Returns 0 when GetValue is false for both roadNumber+priority
	/// and roadNumber+3+priority. Returns 1 when the mirrored pair on the other side is free, and 2
	/// otherwise. Example: piece 7 with priority 1 checks 8 and 11, then 6 and 9.
	/// </summary>
	public int CheckForAvailability(int roadNumber, int priority)
	{
		if(!(_laneCheck.GetValue(roadNumber+priority) || _laneCheck.GetValue(roadNumber+3+priority)))
		{
			return 0;
		}
		else if (!(_laneCheck.GetValue(roadNumber-priority) || _laneCheck.GetValue(roadNumber+3-priority)))
		{
			return 1;
		}
		return 2;
	} 

	// looking for ambulance position in a random timer, no decision behind it.
	private IEnumerator RudeBehaviour()
	{
		while (true) 
		{
			// Integer Random.Range excludes its maximum, so the pause is a whole 5 to 9 seconds.
			yield return new WaitForSeconds(Random.Range(5,10));

			CheckAndReplaceTheCar();
		}
	}

	/// <summary>
	/// Lane 0 can only move in direction 1 and lane 2 only in -1, each when the neighbouring piece
	/// is free and the ambulance is within 0.5 units on the car's side. The middle lane tries the
	/// side away from the ambulance, then the other side, then SpeedUp. Each lane change starts the
	/// matching signal on AiSignalsRef.
	/// </summary>
	private void CheckAndReplaceTheCar()
	{
		if(_roadPieceNumber%3 == 0	&&	!_isCoroutineWorks)
		{
			if(!_laneCheck.GetValue(_roadPieceNumber + 1))
			{
				if(_ambulanceTransform.position.x > _transform.position.x-0.5f)
				{
					StartCoroutine(ReplaceTheCar(waitTime,gameObject,1,_movementPower));
					AiSignalsRef.StartCoroutine("SignalCoroutine",1);
				}
			}
        }
        else if (_roadPieceNumber%3 == 1)
		{
			int priority;
			// Negative when the car is at larger x than the ambulance.
			if(_transform.position.x>_ambulanceTransform.position.x)
			{
				priority = -1;
			}
			else {priority = 1;}
			int todo = CheckForAvailability(_roadPieceNumber, priority);
			if(todo == 0) 
			{
				if(!_isCoroutineWorks)
				{
					StartCoroutine(ReplaceTheCar(waitTime,gameObject,priority,_movementPower));
					AiSignalsRef.StartCoroutine("SignalCoroutine",priority);
				}
			}
			else if(todo == 1)
			{
				if(!_isCoroutineWorks)
				{
					StartCoroutine(ReplaceTheCar(waitTime,gameObject,-priority,_movementPower));
					AiSignalsRef.StartCoroutine("SignalCoroutine",-priority);
				}
			}
			else
			{
				if(!_isCoroutineWorks)
				{
					StartCoroutine("SpeedUp");
				}
			}
		}
        else if(_roadPieceNumber%3 == 2 && !_isCoroutineWorks)
		{
			
			if(!_laneCheck.GetValue(_roadPieceNumber - 1))
			{
				if(_ambulanceTransform.position.x < _transform.position.x+0.5f)
				{
					StartCoroutine(ReplaceTheCar(waitTime,gameObject,-1,_movementPower));
					AiSignalsRef.StartCoroutine("SignalCoroutine",-1);
				}
			}
			
		}
	}

	/// <summary>
	/// Makes the same decision as CheckAndReplaceTheCar, but polls every 0.05 s and only when the
	/// ambulance sits at _roadPieceNumber - 3. A failed roll adds a 2 s pause before the next poll.
	/// </summary>
	private IEnumerator CheckForAmbulance()
	{
		while (_isActive) 
		{
			if(LaneCapacityControl.WhereIsAmbulance == _roadPieceNumber-3)
			{

				int decisionValue = Random.Range(0,100);

				if(decisionValue < _aiDecisionTolerence)
				{

							if(_roadPieceNumber%3 == 0	&&	!_isCoroutineWorks)
							{
				if(!_laneCheck.GetValue(_roadPieceNumber + 1))
				{
					if(_ambulanceTransform.position.x > _transform.position.x-0.5f)
					{
						StartCoroutine(ReplaceTheCar(waitTime,gameObject,1,_movementPower));
						AiSignalsRef.StartCoroutine("SignalCoroutine",1);

					}
				}
            }
            else if(_roadPieceNumber%3 == 1)
			{
				int priority;
				if(_transform.position.x>_ambulanceTransform.position.x)
				{
					priority = -1;
				}
				else {priority = 1;}
				int todo = CheckForAvailability(_roadPieceNumber, priority);
				if(todo == 0) 
				{
					if(!_isCoroutineWorks)
					{
						StartCoroutine(ReplaceTheCar(waitTime,gameObject,priority,_movementPower));
						AiSignalsRef.StartCoroutine("SignalCoroutine",priority);

					}
				}
				else if(todo == 1)
				{
					if(!_isCoroutineWorks)
					{
						StartCoroutine(ReplaceTheCar(waitTime,gameObject,-priority,_movementPower));
						AiSignalsRef.StartCoroutine("SignalCoroutine",-priority);

					}
				}
				else
				{
					if(!_isCoroutineWorks)
					{
						StartCoroutine("SpeedUp");
					}
				}
			}
            else if(_roadPieceNumber%3 == 2 && !_isCoroutineWorks)
			{
				
				if(!_laneCheck.GetValue(_roadPieceNumber - 1))
				{
					if(_ambulanceTransform.position.x < _transform.position.x+0.5f)
					{
						StartCoroutine(ReplaceTheCar(waitTime,gameObject,-1,_movementPower));
						AiSignalsRef.StartCoroutine("SignalCoroutine",-1);
					}
				}
				
			}
				}
				else
				{
					yield return new WaitForSeconds(2f);
				}
			}
			yield return new WaitForSeconds(0.05f);
		}
	}

	/// <summary>
	/// Holds the lock for about 3 s while adding 0.1 three times and then removing it three times.
	/// The net change is zero apart from float rounding.
	/// </summary>
	private IEnumerator SpeedUp()
	{
		_isCoroutineWorks = true;
		int i = 0;
		while (i<3) 
		{
			Speed += 0.1f;
			yield return new WaitForSeconds(0.5f);
			i++;
        }

		int j = 0;
		while (j<3) 
		{
			Speed -= 0.1f;
			yield return new WaitForSeconds(0.5f);
			j++;
        }
		_isCoroutineWorks = false;

	}


	/// <summary>
	/// Steers out with five yaw steps: 7.5 degrees total when waitTime is above 1, otherwise 20. It
	/// then checks up to five times, every WaitTime/4 (0.375 s for 1.5), whether x has passed
	/// endPoint. If so, it yaws back and releases the lock early; otherwise it yaws back after the
	/// fifth check. Positive direction turns toward lower x, hence the x &lt; endPoint test.
	/// </summary>
	public IEnumerator ReplaceTheCar(float WaitTime, GameObject go, int direction, float power)
	{	
		if (_isCrashed) {

			yield break;
		}

		_isCoroutineWorks = true;

		float miniAngle = 1.5f;
		float bigAngle = 4f;
		float endPoint = 0;

		// Lane and direction pick the stop line; any combination not listed leaves endPoint at 0.
		if (_roadPieceNumber % 3 == 0 && direction > 0) 
		{
			endPoint = MidX;
		}
		else if(_roadPieceNumber% 3 == 1 && direction < 0)
		{
			endPoint = RightX;
		}
		else if(_roadPieceNumber% 3 == 1 && direction > 0)
		{
			endPoint = LefttX;
		}
		else if(_roadPieceNumber% 3 == 2)
		{
			endPoint = MidX;
		}

		int i = 0;
		while (i < 5) 
		{

			if(waitTime>1)
			{
				_transform.Rotate(Vector3.up, -miniAngle*direction);
			}
			else
			{
				_transform.Rotate(Vector3.up, -bigAngle*direction);
			}
			yield return new WaitForSeconds(0.035f);
			i++;
        }

		int j = 0;
		while (j < 5) 
		{
			yield return new WaitForSeconds(WaitTime/4f);

			if(direction > 0)
			{

				// The early finish only applies when WaitTime is above 1.
				if(_transform.position.x < endPoint && WaitTime > 1f)
				{
					int k = 0;
					while (k < 5) 
					{
						if(waitTime>1)
						{
							_transform.Rotate(Vector3.up, miniAngle*direction);
						}
						else
						{
							_transform.Rotate(Vector3.up, bigAngle*direction);
						}
						
						yield return new WaitForSeconds(0.035f);
						k++;
                    }
					
					_isCoroutineWorks = false;
					yield break;
				}
			
			}
			else if(_transform.position.x > endPoint && WaitTime > 1f)
			{
				int k = 0;
				while (k < 5) 
				{
					if(waitTime>1)
					{
						_transform.Rotate(Vector3.up, miniAngle*direction);
					}
					else
					{
						_transform.Rotate(Vector3.up, bigAngle*direction);
					}
					
					yield return new WaitForSeconds(0.035f);
					k++;
                }
				
				_isCoroutineWorks = false;
				yield break;
			}
			j++;
        }

		int m = 0;
		while (m < 5) 
		{
			if(waitTime>1)
			{
				_transform.Rotate(Vector3.up, miniAngle*direction);
			}
			else
			{
				_transform.Rotate(Vector3.up, bigAngle*direction);
			}
			yield return new WaitForSeconds(0.035f);

			m++;
        }

		_isCoroutineWorks = false;

		// The lock is already released, so this trailing wait does not delay the next manoeuvre.
		yield return new WaitForSeconds(0.5f);
		
	}

	/// <summary>
	/// Rolls 0.05 degrees four times within one frame, 0.2 degrees in total, then waits 0.1 s.
	/// </summary>
	IEnumerator TiltEffectForAi(int direction)
	{

		int i = 0;
		while (i < 4) 
		{
			_transform.Rotate (Vector3.forward * 0.05f * direction);
			i++;
        }

		yield return new WaitForSeconds (0.1f);
	}

	/// <summary>
	/// Toggles the global time scale, which pauses every scaled wait and deltaTime move, not just
	/// this car. Any value other than 1 becomes 1.
	/// </summary>
	public void PauseAIs()
	{
		if(Time.timeScale == 1)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}
}
