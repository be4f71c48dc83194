/*
 * Places a scene object on the level's room grid. Its local X/Z position is divided by
 * LevelBuilder's room size to get tile coordinates, and those select a Room whose index is copied.
 * InitAbstract and UpdateTileData both run this two-step recompute, position first, so tile values
 * passed to InitAbstract are replaced by ones derived from position.
 */
using UnityEngine;

public class AbstractObject : MonoBehaviour {
	[HideInInspector]
	public Room mRoomRef;
	
  [HideInInspector]
		public float mTileIndex;

	#region INIT
  [HideInInspector]
		public Transform _transform;
  [HideInInspector]
    public  int mTileX;
  [HideInInspector]
    public int mTileY;
	#endregion


	#region PUBLIC FUNCTION
	public void InitAbstract( float _TileIndex, Transform oTransform, int _tileX, int _tileY  ) 
	{
			Debug.Log("Set Transform");
		
			mTileIndex = _TileIndex;
			_transform = oTransform;
			mTileX = _tileX;
			mTileY = _tileY;
      
			UpdateTileXY_FromPosition();
			UpdateTileIndex_FromTileXY();
	}

		public virtual void UpdateTileData()
		{
			UpdateTileXY_FromPosition();
			UpdateTileIndex_FromTileXY();
		}


		
public void UpdateTileXY_FromPosition()
    {				
			// Floor keeps negative positions in lower tiles; e.g. x = 25 with room size 10 gives
			// tile 2, x = -5 gives -1.
			mTileX = (int)Mathf.Floor(_transform.localPosition.x / Singleton<LevelBuilder>.Instance.mRoomSize );
			mTileY = (int)Mathf.Floor(_transform.localPosition.z / Singleton<LevelBuilder>.Instance.mRoomSize );	
		}
		public void UpdateTileIndex_FromTileXY() 
		{
			mRoomRef =  Singleton<LevelBuilder>.Instance.m_RoomRef[mTileX][mTileY];
			// With no room at that cell, mTileIndex keeps its previous value.
			if(mRoomRef!=null)
			{
			mTileIndex = mRoomRef.m_Index;
			}			
		}
	#endregion
}
