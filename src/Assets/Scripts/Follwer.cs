/*
 * Keeps this object at a fixed offset from Target by repositioning it in a coroutine loop. Camera
 * mode 0 tracks only the target's y and z, with x held at minus DistanceX, while mode 1 tracks all
 * three axes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Follwer : MonoBehaviour
{
    public Transform Target;
    private Transform _followerTransform;
    private Transform _targetTransform;
    public float DistanceZ;
    public float DistanceY;
    public float DistanceX;
    private int _cameraMode;

    void Awake()
    {
        // StartCoroutine runs the loop up to its first yield at once, while _followerTransform is
        // still null; the null check below skips that first pass.
        StartCoroutine("FollowTheTarget");
        _followerTransform = this.transform;
        _targetTransform = Target.transform;
    }
    IEnumerator FollowTheTarget()
    {
        WaitForSeconds wait = new WaitForSeconds(0.0001f);
        
        while (true)
        {
            if (_followerTransform != null)
            {
                if(_cameraMode == 0)
                {
                    _followerTransform.position = new Vector3(0 , _targetTransform.position.y, _targetTransform.position.z) - new Vector3(DistanceX, DistanceY, DistanceZ);
                }
                else if(_cameraMode == 1)
                {
                    _followerTransform.position = new Vector3(_targetTransform.position.x, _targetTransform.position.y, _targetTransform.position.z) - new Vector3(DistanceX, DistanceY, DistanceZ);
                }
                
            }
            yield return wait;
        }
    }
    public void ChangeCameraMode(int mode)
    {
        _cameraMode = mode;
       if (mode == 0)
       {
            // The offset is subtracted, so DistanceY -10 places the camera 10 above the target and
            // DistanceZ 8 places it 8 behind; mode 1 looks straight down from 20 above.
            iTween.RotateTo(gameObject, new Vector3(36, 0, 0), 4);
            DistanceY = -10;
            DistanceZ = 8;
       }
       else if(mode == 1)
       {
            iTween.RotateTo(gameObject, new Vector3(90, 0, 0), 4);
            DistanceY = -20;
            DistanceZ = 0;
       }
        

    }
}
