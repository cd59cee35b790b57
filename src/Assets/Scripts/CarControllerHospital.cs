/*
 * Drives a physics car each frame from either phone tilt or on-screen buttons. The control mode is
 * read once from PlayerPrefs in Start. UI button callbacks only set flags, and Update turns those
 * flags into a steering value and a forward speed. Update then sets the Rigidbody rotation and
 * adds forward acceleration. The HospitalAnimation coroutine halts throttle handling while a
 * patient object is moved out and back. A trigger tagged RoadLimitCheck pushes the car 2 units
 * away from the limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarControllerHospital : MonoBehaviour
{

    private Transform _transform;
    private Rigidbody _rigidbody;
    private float _forwardSpeed;
    private float _tiltY;
    private float _tiltZ;
    private Vector3 zeroAcc;
    private Vector3 currentAcc;
    private float sensitivityH = 3f;
    private float smooth = 0.3f;
    private float GetAxisH;
    private int _controlSelection;
    private bool _isRight;
    private bool _isLeft;
    private int _scoreTemp;
    private float _moveHorizontal;
    private bool _gasDown;
    private bool _gasUp;
    private bool _brakeDown;
    private bool _brakeUp;
    private bool _isAnimationPlay;
    public GameObject Patient;
    public UIProcesses UIProcesses;

    void Start()
    {
        _isAnimationPlay = false;
        _isLeft = false;
        _isRight = false;
        // Mode 0 means tilt and mode 1 means buttons; any other value leaves steering at its last
        // value, and the key defaults to 0 when it is unset.
        _controlSelection = PlayerPrefs.GetInt("ControlSelection");
        zeroAcc = Vector3.zero;
        currentAcc = Vector3.zero;
        _transform = GetComponent<Transform>();
        _tiltY = 10;
        _tiltZ = 0.9f;
        _forwardSpeed = 50;
        _rigidbody = GetComponent<Rigidbody>();
    }

      void Update()
    {
        if (_controlSelection == 0)
        {
            _moveHorizontal = Input.acceleration.x * 2;
            // This is a low-pass filter: with smooth 0.3 and a 0.016 s frame, each frame moves
            // about 5% of the way toward the new reading.
            currentAcc = Vector3.Lerp(currentAcc, Input.acceleration - zeroAcc, Time.deltaTime / smooth);
            // For example, a tilt of 0.2 times 3 gives 0.6, while 0.5 gives 1.5, which is clamped
            // to 1.
            GetAxisH = Mathf.Clamp(currentAcc.x * sensitivityH, -1f, 1f);
            _moveHorizontal = GetAxisH;
        }
        if (_controlSelection == 1)
        {
            // Left is checked first, so it wins if both flags are on; with neither on, steering
            // holds its value and does not re-centre.
            if (_isLeft)
            {
                // At 0.02 per frame, steering goes from 0 to -0.8 in 40 frames, so the rate
                // depends on the frame rate.
                _moveHorizontal -= 0.02f;

                if (_moveHorizontal < -0.8f)
                {
                    _moveHorizontal = -0.8f;
                }
            }

            else if (_isRight)
            {
                _moveHorizontal += 0.02f;

                if (_moveHorizontal > 0.8f)
                {
                    _moveHorizontal = 0.8f;
                }
            }
        }
        // While the animation plays, speed stays at the value the coroutine set.
        if (!_isAnimationPlay)
        {
            if (_gasDown && !_brakeDown)
            {
                // From 50, speed reaches the 600 cap in 19 frames (50 + 30 × 19 = 620, clamped to
                // 600).
                _forwardSpeed += 30f;
                if (_forwardSpeed > 600)
                {
                    _forwardSpeed = 600;
                }
            }
            else if (_brakeDown)
            {
                // Braking can take speed down to -1, which gives a slight reverse.
                _forwardSpeed -= 50f;
                if (_forwardSpeed < -1f)
                {
                    _forwardSpeed = -1;
                }
            }
            else
            {
                _forwardSpeed -= 5f;
                if (_forwardSpeed < 0)
                {
                    _forwardSpeed = 0;
                }
            }
        }

        // This is an exact-zero test, so after braking to -1 the yaw factor stays 50.
        if(_forwardSpeed == 0)
        {
            _tiltY = 0;
        }
        else
        {
            _tiltY = 50;
        }
        // Rotation is set outright each frame: yaw is steering × 50 (up to ±40° with buttons, ±50°
        // with tilt), and roll is sideways velocity × 0.9.
        _rigidbody.rotation = Quaternion.Euler(0f, _moveHorizontal * _tiltY, _rigidbody.velocity.x * _tiltZ);
        _rigidbody.AddForce(_transform.forward * _forwardSpeed * Time.deltaTime, ForceMode.Acceleration);
    }

        /// <summary>
        /// Must be started with StartCoroutine. The patient moves 15 units along x over 3 s and
        /// then back, with each target taken from the car's position at that moment.
        /// </summary>
        public IEnumerator HospitalAnimation()
    {
        _isAnimationPlay = true;
        _forwardSpeed = 0f;
        _tiltY = 0f;
        Patient.SetActive(true);
        Patient.transform.position = _transform.position + new Vector3(0, 0.5f, 0);
        iTween.MoveTo(Patient, _transform.position + new Vector3(15, 0, 0), 3);
        yield return new WaitForSeconds(3);
        iTween.MoveTo(Patient, _transform.position + new Vector3(0, 0.5f, 0), 3);
        yield return new WaitForSeconds(3);
        Patient.SetActive(false);
        _isAnimationPlay = false;
        _forwardSpeed = 50f;
    }


    void OnTriggerEnter(Collider col)
    {
        if(col.tag == "RoadLimitCheck")
        {
            // The car moves 2 units away from the side the limit is on; if both x values are
            // equal, nothing moves.
            if(col.transform.position.x > _transform.position.x)
            {
                _transform.position -= new Vector3(2f, 0 ,0);
            }
            else if(col.transform.position.x < _transform.position.x)
            {
                _transform.position += new Vector3(2f, 0, 0);
            }
        }
    }
  
    public void LeftMovement()
    {
        // Each call flips the flag, so a press and release pair acts as a hold.
        _isLeft = !_isLeft;
    }
    public void RightMovement()
    {
        _isRight = !_isRight;
    }
    public void GasDown()
    {
        _gasDown = true;
    }
    public void GasUp()
    {
        _gasDown = false;
    }
    public void BrakeDown()
    {
        _brakeDown = true;
    }
    public void BrakeUp()
    {
        _brakeDown = false;
    }
    public void EnterHospital(bool value)
    {

    }
}
