/*
 * Stores a boolean per road piece index and reads it back, returning false for indices outside
 * 0–125.
 */
using UnityEngine;

public class LaneCapacityControl : MonoBehaviour {
	
	public bool []RoadPieces;
	public static int WhereIsAmbulance;

	public void Setvalue(int index, bool value)
	{
		RoadPieces[index] = value;
	}
	public bool GetValue(int index)
	{
		if(index<0 || index > 125)
		{
			return false;
		}		
		else
			return RoadPieces[index];
	}
}
