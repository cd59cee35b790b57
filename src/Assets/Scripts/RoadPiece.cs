using UnityEngine;

/// <summary>
/// One lane of one row under RoadPieces: piece = 3 × row + lane (0 right, 1 middle, 2 left).
/// Tells a car which piece it is in, marks the piece taken while a car is on it, and tells where the ambulance is.
/// </summary>
public class RoadPiece : MonoBehaviour
{
    public int PieceNumber;

    private LaneCapacityControl _laneCheck;

    void Awake()
    {
        _laneCheck = GameObject.Find("RoadPieces").GetComponent<LaneCapacityControl>();
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "car")
        {
            col.gameObject.GetComponent<AIController>().SetRoadPieceNumber(PieceNumber);
            _laneCheck.Setvalue(PieceNumber, true);
        }
        if (col.gameObject.tag == "ambulance")
        {
            LaneCapacityControl.WhereIsAmbulance = PieceNumber;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "car")
        {
            _laneCheck.Setvalue(PieceNumber, false);
        }
    }
}
