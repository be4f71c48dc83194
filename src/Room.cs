/*
 * Data for one grid room. registerInfo stores its index and grid cell, SetRoomTransform binds the
 * scene object and its RoomInfo, and the spawn methods then fill the room. Spawning needs
 * SetRoomTransform first. It uses up RoomInfo's position lists, so no two spawns share a spot.
 */
using UnityEngine;

public class Room
{
	public float m_Index;
	public int m_PositionX;
	public int m_PositionY;
	public bool m_IsAnnex;
	public bool bHaveDoor=false;
	public bool bHaveJoust=false;
	public bool bHaveKey=false;
	public bool bFinalRoom=false;
	public int mEnemyCount;
	
	TextMesh _text;
	
	int m_Chance_Coin = 40;
	int m_Chance_Potion = 25;
	int m_Chance_AttackUp = 15;
	

  public Transform _transform;
	
	public RoomInfo _roomInfo;
	
	 public void registerInfo( float _Index,int _PositionX,int _PositionY)
	{

      m_Index = _Index;
      m_PositionX = _PositionX;
      m_PositionY = _PositionY;


	}
	public void SetRoomTransform (Transform _tr)
	{
		_transform = _tr;
		_text = _transform.gameObject.GetComponentInChildren<TextMesh>();
		_roomInfo = _transform.gameObject.GetComponent<RoomInfo>();
		// Labels the room with its index rounded down.
		_text.text = Mathf.Floor(m_Index).ToString();
	}
	public void SpawnBreakable(int mNum)
	{
		if(!bFinalRoom)
		{
			for(int i=0; i<mNum;++i)
			{
				bool bHasContent = false;
				string oRandomObject=string.Empty;
				
				// The room's key goes into the first breakable only, since bHaveKey is cleared
				// once the key is placed.
				if(bHaveKey == true)
				{
					bHasContent=true;
					oRandomObject = "Key";
				}
				
			// In jousting levels, no coin or potion content is rolled.
			if(!Singleton<LevelBuilder>.Instance.Info.m_JoustingRoom)
			{
				
				if(bHasContent == false)
				{
					// Random.Range(0,100) yields 0–99, so this is a 40% chance. The potion roll
					// runs only on the other 60%, giving 15% overall.
					if(UnityEngine.Random.Range(0,100) < m_Chance_Coin)
					{
						oRandomObject = "Coin";
						bHasContent = true;
					}
				}
				
				if(bHasContent == false)
				{
					if(UnityEngine.Random.Range(0,100) < m_Chance_Potion)
					{
						bHasContent = true;
						oRandomObject = "Potion";
					}
				}
				
			}
				
				
				
				GameObject oBreakable;
				float _AngleMinus=0;
				float _AngleMax=360;
				
				// Key holders are always chests. Coin holders become chests on 31 of 100 rolls,
				// and chests face between 180 and 270 degrees.
				if(bHaveKey == true || ((oRandomObject == "Coin") && (UnityEngine.Random.Range(0,100) <= 30)))
				{
					_AngleMinus=180f;
					_AngleMax=270f;
					oBreakable = Singleton<LevelBuilder>.Instance.doInstanciate("Interactive/Breakable/objChest");
				}
				else
				{
					oBreakable = Singleton<LevelBuilder>.Instance.doInstanciate("Interactive/Breakable/objFern");
				}
				Breakable _breakableRef = oBreakable.GetComponent<Breakable>();
				
				
				oBreakable.transform.parent = _transform;
				oBreakable.transform.localEulerAngles = new Vector3 (0, UnityEngine.Random.Range(_AngleMinus,_AngleMax), 0);
				int _randomInt = UnityEngine.Random.Range(0,_roomInfo.oRandomPosList.Count);
				oBreakable.transform.localPosition = _roomInfo.oRandomPosList[_randomInt].localPosition;
				// Removes the used spot so later spawns cannot reuse it.
				_roomInfo.oRandomPosList.RemoveRange(_randomInt,1);
				
				_breakableRef._transform = oBreakable.transform;
				
				if(bHaveKey == true)
				{
					bHasContent = true;
					bHaveKey = false;
					_breakableRef.oContain = Breakable.Contain.key;
				}
				if(oRandomObject == "Coin")
				{
					_breakableRef.oContain = Breakable.Contain.coin;
				}
				if(oRandomObject == "Potion")
				{
					_breakableRef.oContain = Breakable.Contain.potion;
				}
				
				// Ends the loop early once the spots run out.
				if(_roomInfo.oRandomPosList.Count == 0)
				{
					i = mNum;
				}
				
			}	
		}
		
		
	}
	
	public void SpawnTree(int mNum)
	{
		for(int i=0; i<mNum;++i)
		{
			// Trees are placed only while more than two tree spots remain, so the last two spots
			// stay empty.
			if(_roomInfo.oRandomTreePosList.Count > 2)
			{
				GameObject oTree;
				
				 
				 // Integer Random.Range excludes 4, so this picks Scenery_1 to Scenery_3.
				 oTree = Singleton<LevelBuilder>.Instance.doInstanciate("Interactive/Scenery/Scenery_" + UnityEngine.Random.Range(1,4));
				
				oTree.transform.parent = _transform;
				
				oTree.transform.localEulerAngles = new Vector3 (0, UnityEngine.Random.Range(0,360), 0);
				int _randomInt = UnityEngine.Random.Range(0,_roomInfo.oRandomTreePosList.Count);
				oTree.transform.localPosition = _roomInfo.oRandomTreePosList[_randomInt].localPosition;
				_roomInfo.oRandomTreePosList.RemoveRange(_randomInt,1);
			}
		}
	}
}
