/*
 * Per-room scene data: the spawn-spot lists that Room uses up, plus references to the ground and
 * the center tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomInfo : MonoBehaviour {
	
	public List<Transform> oRandomPosList;
	public List<Transform> oRandomTreePosList;
	public GameObject oGround;
	public Transform oCenterTile;

}
