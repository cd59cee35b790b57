using UnityEngine;

public class RoadActivater : MonoBehaviour
{
    [Header("[CHECKPOINTS_OF_CITYROAD_SNOWYROAD_RIDGEWAY]")]
    public GameObject[] CheckPoints;

    /// <summary>
    /// ActivateRoadType(int) shows on this road piece the checkpoint gate of the selected road.
    /// </summary>
    public void ActivateRoadType(int road)
    {
        for (int i = 0; i < CheckPoints.Length; i++)
        {
            CheckPoints[i].SetActive(i == road);
        }
    }
}
