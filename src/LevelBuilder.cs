/*
 * Builds a procedural grid dungeon for one level from a LevelInfo and spawns everything in it.
 * InitLevel runs DoMaze, which fills a square float grid with a random walk of numbered main
 * rooms, adds short side branches, then turns each occupied cell into a room prefab chosen by
 * which neighbours it connects to. After the rooms, it spawns the player in the start room, places
 * keyed doors along the main path and a boss door at its end, distributes enemies, breakables and
 * trees, and rings the layout with forest tiles. mLevelMap, m_RoomList and m_RoomRef are shared by
 * every step, and later steps read what earlier ones wrote. KillEnemy then tracks the remaining
 * enemies and, through delayed Invoke calls, opens the boss door or ends the game when none are
 * left.
 */
using UnityEngine;
using System.Collections.Generic;


public class LevelBuilder : Singleton<LevelBuilder>
{

    /// <summary>
    /// Grid of room indices addressed [x][y]: 0 means no room, whole numbers 1, 2, 3 are
    /// consecutive main-path rooms, and side rooms store their parent's index plus 0.1 (3.1
    /// branches from 3). CreateRoom and the door code work out connections from these values alone.
    /// </summary>
    private float[][] mLevelMap;
	
	public CameraController oCamera;
	
	/// <summary>
	/// Room prefab pools; CreateRoom picks one at random from the pool matching a room's connection
	/// layout, so any pool whose layout occurs must be non-empty. The Jousting pools replace the
	/// single-opening pools when the level is a jousting room.
	/// </summary>
	public GameObject[] Door1_Room_Down_Jousting;
	public GameObject[] Door1_Room_Up_Jousting;
	public GameObject[] Door1_Room_Left_Jousting;
	public GameObject[] Door1_Room_Right_Jousting;
    public GameObject[] Door1_Room_Down;
	public GameObject[] Door1_Room_Up;
	public GameObject[] Door1_Room_Left;
	public GameObject[] Door1_Room_Right;
	public GameObject[] Door2_Room_Corner_DL;
	public GameObject[] Door2_Room_Corner_DR;
	public GameObject[] Door2_Room_Corner_UL;
	public GameObject[] Door2_Room_Corner_UR;
	public GameObject[] Door2_Room_Straith_LR;
	public GameObject[] Door2_Room_Straith_UD;
	public GameObject[] Door2_Room_Straith_Joust;
	public GameObject[] Door3_Room_T;
	public GameObject[] Door3_Room_D;
	public GameObject[] Door3_Room_L;
	public GameObject[] Door3_Room_R;
	public GameObject[] Door4_Room;
	
	/// <summary>
	/// Prefabs paired with the LevelInfo enemy counts in CreateEnemy; the boss prefabs are handled
	/// first, so the first enemy placed goes into the boss room.
	/// </summary>
	public GameObject oBoss_enemy_Bronze;
	public GameObject oBoss_enemy_Silver;
	public GameObject oBoss_enemy_Gold;
	public GameObject o_enemy_1;
	public GameObject o_enemy_2;
	public GameObject o_enemy_3;
	public GameObject o_enemy_4;
	public GameObject o_enemy_5;
	public GameObject o_enemy_6;
	public GameObject o_enemy_7;
	public GameObject o_enemy_8;
	
	public GameObject oForestTile;
	public GameObject oEmptyTile;
	
	[HideInInspector] public PlayerController oPlayer;
	/// <summary>
	/// Same layout as mLevelMap, holding the Room object for each occupied cell or null.
	/// </summary>
	[HideInInspector] public Room[][] m_RoomRef;
	[HideInInspector] public List<Door> m_DoorRef;
	/// <summary>
	/// Enemies still alive; KillEnemy removes from it and treats an empty list as the level being
	/// cleared.
	/// </summary>
	[HideInInspector] public List<MovingObject> m_EnemyRef;
    /// <summary>
    /// Number of enemies spawned by CreateEnemy; KillEnemy counts the list instead of this value.
    /// </summary>
    [HideInInspector] public int mTotalEnemy;
	[HideInInspector] public int mCoinThisLevel;
	[HideInInspector] public Door mBossDoor;
    private int mCurrentIndex;
    private int mCurrentPosX;
    private int mCurrentPosY;
    /// <summary>
    /// Side-path attempts allowed per requested branch; CreateSecondaryPath stops after this many
    /// times m_SidePath tries, even if some branches could not be placed.
    /// </summary>
    private int mMaxLoopBeforeForfeit = 5;
    /// <summary>
    /// World width of one grid cell; cell (x, y) has its centre at x*mRoomSize + mRoomSize/2 on X
    /// and y*mRoomSize + mRoomSize/2 on Z, so with size 4 cell (2, 3) is centred at (10, 0, 14).
    /// </summary>
    public float mRoomSize = 4;
    /// <summary>
    /// Cell where CreateForest places the empty exit tile in a jousting level; -2 lies outside the
    /// -1..m_MazeSize range the forest loop visits, so no exit tile appears until CreateRoom sets
    /// these.
    /// </summary>
    public int mJoustExitX = -2;
    public int mJoustExitY = -2;
    /// <summary>
    /// Y rotation for the jousting exit tile, set together with mJoustExitX and mJoustExitY.
    /// </summary>
    private float m_EmptyTileRotate = 0;

    protected static bool m_DontDestroyOnLoad = false;
	
	
    private LevelInfoManager.LevelInfo m_CurrentLevelInfo;
	public LevelInfoManager.LevelInfo Info { get { return m_CurrentLevelInfo;}}
    /// <summary>
    /// Every Room in creation order: start room first, then the main path in index order, then side
    /// rooms. CreatePlayer and CreateEnemy rely on this order when they index the list directly.
    /// </summary>
    private List<Room> m_RoomList;
	

    /// <summary>
    /// Entry point for building: stores the level data that Info exposes, builds the whole maze,
    /// and only then re-enables input detection.
    /// </summary>
    public void InitLevel(LevelInfoManager.LevelInfo i_Info)
    {
        m_CurrentLevelInfo = i_Info;

        DoMaze();
		
		Singleton<InputManager>.Instance.DetectionEnable = true;
    }

    /// <summary>
    /// Resets the coin counter and picks the level number from the test setting or the saved
    /// progression, then asks LevelInfoManager to set that level up and logs a level-start event
    /// numbered from 1 rather than 0.
    /// </summary>
    public void Start()
    {
		mCoinThisLevel = 0;
		int mCurrentLevel = 0;
		
		if(Singleton<ProgressionManager>.Instance.m_TestMode)
		{
			Debug.Log("Level build : !!!TEST MODE!!!");
			mCurrentLevel = Singleton<LevelInfoManager>.Instance.m_TestLevel;
		}
		else
		{
			Debug.Log("Level build : !!!PROGRESSION MODE!!!");
			mCurrentLevel = Singleton<ProgressionManager>.Instance.m_CurrentLevel;
		}
		
		Singleton<LevelInfoManager>.Instance.GetLevelInit(mCurrentLevel);
		
		Singleton<FlurryManager>.Instance.LogEvent(Singleton<FlurryManager>.Instance.s_LEVEL_STARTED + (mCurrentLevel+1).ToString(), new string[0]);
    }

    #region Debug

    #endregion

    #region Generation Maze

    /// <summary>
    /// Runs every generation step in order. If the main-path walk gets stuck, CreateExpeditionPath
    /// calls DoMaze again and returns false, so the nested call builds the level and this call
    /// skips the remaining steps. CreateRoom must come before anything placed inside a room, since
    /// placement reads the room's transform, and CreateForest must come after CreateRoom, which
    /// records the jousting exit cell.
    /// </summary>
    private void DoMaze()
    {
		m_RoomList = new List<Room>();
		
        CreateEmptyMaze();

        CreateStartPos();

        if (CreateExpeditionPath())
        {
            CreateSecondaryPath();

            CreateRoom();

            CreatePlayer();
			
			CreateDoor();

			// A jousting level's main path stops at index m_Room, so there is no room m_Room + 1
			// to hold a boss door.
			if (!Info.m_JoustingRoom)
			{
				CreateBossDoor();
			}
			
            CreateEnemy();

            CreateBreakable();
			
			CreateTree();
			
			CreateForest();
			

            oCamera.SetTarget(oPlayer._transform);
        }
    }
	
	/// <summary>
	/// Surrounds the room layout with forest: it visits every cell from -1 to m_MazeSize on both
	/// axes, one ring wider than the grid, and fills each empty cell that touches a room cell,
	/// diagonals included. The recorded jousting exit cell gets an empty tile instead, turned by
	/// m_EmptyTileRotate.
	/// </summary>
	private void CreateForest()
	{
		bool bInside = false;
		bool bOutside = false;
		Vector3 tPos = Vector3.zero;
		
		GameObject oTile = null;
		
		for(int x = -1; x <= m_CurrentLevelInfo.m_MazeSize; x++)
		{
			for(int y = -1; y <= m_CurrentLevelInfo.m_MazeSize; y++)
			{
				
				bInside = false;
				if(x >= 0 && x < m_CurrentLevelInfo.m_MazeSize)
				{
					if(y >= 0 && y < m_CurrentLevelInfo.m_MazeSize)
					{
						if(mLevelMap[x][y] != 0) {bInside = true;}
					}else{
						bInside = false;
					}
				}else{
					bInside = false;
				}
				
				bOutside = false;
				if(!bInside)
				{
					// Scans the 3x3 block around the cell; setting i and j to 1 ends both loops
					// after the first room cell is found.
					for(int i = -1; i <= 1; i++)
					{
						for(int j = -1; j <= 1; j++)
						{
							if(x+i >= 0 && x+i < m_CurrentLevelInfo.m_MazeSize && y+j >= 0 && y+j < m_CurrentLevelInfo.m_MazeSize && mLevelMap[x+i][y+j] != 0) 
							{
								bOutside = true;
								i = 1;
								j = 1;
							}
						}
					}
				}
				
				if(bOutside)
				{
					
					bool bJoustExit = false;
					
					
                    
					if (x == mJoustExitX && y == mJoustExitY)
                    {
						bJoustExit = true;
                        oTile = Instantiate(oEmptyTile) as GameObject;
						
                    }else{
						oTile = Instantiate(oForestTile) as GameObject;
					}
					
					oTile.transform.parent = transform;
					
					// Cells on the outer ring land half a cell beyond the grid edge; with size 4,
					// x = -1 gives -2.
					tPos.x = x * mRoomSize + mRoomSize/2;
					tPos.z = y * mRoomSize + mRoomSize/2;
					
					oTile.transform.localPosition = tPos;
					
					
					if(bJoustExit)
					{
						oTile.transform.localEulerAngles = new Vector3(0,m_EmptyTileRotate,0);
					}
					
					
				}
				
				
				
			}
		}
		
	}

	/// <summary>
	/// Spawns every enemy type in turn; the boss flag is threaded through each doAddEnemy call so
	/// only the very first enemy placed, across all types, goes to the boss room.
	/// </summary>
	private void CreateEnemy()
	{
        mTotalEnemy = 0;
		m_EnemyRef = new List<MovingObject>();

        bool bBoss = false;
				
		bBoss = doAddEnemy(bBoss, Info.m_BossEnemy_Bronze, oBoss_enemy_Bronze);
		bBoss = doAddEnemy(bBoss, Info.m_BossEnemy_Silver, oBoss_enemy_Silver);
		bBoss = doAddEnemy(bBoss, Info.m_BossEnemy_Gold, oBoss_enemy_Gold);
		
		bBoss = doAddEnemy(bBoss, Info.m_Enemy_1, o_enemy_1);		
		bBoss = doAddEnemy(bBoss, Info.m_Enemy_2, o_enemy_2);
		bBoss = doAddEnemy(bBoss, Info.m_Enemy_3, o_enemy_3);		
		bBoss = doAddEnemy(bBoss, Info.m_Enemy_4, o_enemy_4);		
		bBoss = doAddEnemy(bBoss, Info.m_Enemy_5, o_enemy_5);		
		bBoss = doAddEnemy(bBoss, Info.m_Enemy_6, o_enemy_6);
		bBoss = doAddEnemy(bBoss, Info.m_Enemy_7, o_enemy_7);
		bBoss = doAddEnemy(bBoss, Info.m_Enemy_8, o_enemy_8);
        
	}

    /// <summary>
    /// Places up to m_EnnemyNum enemies of one prefab and returns whether the boss slot has been
    /// used. When bBoss is false the first enemy goes to m_RoomList[m_Room - 1], the main-path room
    /// with index m_Room, and raises its count without a limit. Each other enemy gets up to 20
    /// random tries, accepting a room with fewer than 3 enemies that is not the final room. If all
    /// 20 fail, bFull skips the rest of this type only; the next type tries again.
    /// </summary>
    private bool doAddEnemy(bool bBoss, int m_EnnemyNum, GameObject oEnemyType)
    {
         bool bLocalBoss = bBoss; 
         bool bFull = false;
         Room _Room = null;
		 GameObject oEnemy = null;
		 MovingObject _Ai = null;
		
		for (int i = 0; i < m_EnnemyNum; i++)
            {
			if(!bFull)
			{
	            if (!bLocalBoss)
	            {
					bLocalBoss = true;
					_Room = m_RoomList[Info.m_Room - 1];
					_Room.mEnemyCount++;
	            }
	            else
	            {
					for(int j = 0; j<20; j++)
					{
						// Random.Range with ints excludes the upper bound and starts at 1, so
						// position 0, the start room, is never drawn.
						_Room = m_RoomList[Random.Range(1, m_RoomList.Count)];
                        
						if(_Room.mEnemyCount < 3 && !_Room.bFinalRoom)
						{
							_Room.mEnemyCount++;
							 j = 20;
						}else{
							_Room = null;
						}
					}
	            }
				
				if(_Room != null)
				{
					oEnemy = (GameObject)Instantiate(oEnemyType);
					oEnemy.transform.parent = transform;
					_Ai = oEnemy.GetComponent<MovingObject>();
                   PlaceMovingObjectInRoom(_Room, oEnemy);

					_Ai.InitAbstract(_Room.m_Index, oEnemy.transform, _Room.m_PositionX,_Room.m_PositionY);
					m_EnemyRef.Add(_Ai);

                    mTotalEnemy++;
				}else{
					bFull = true;
				}
			}
            }

        return bLocalBoss;
    }

    /// <summary>
    /// Loads the player prefab from Resources and puts it at a random spawn point of the start
    /// room, the first entry of m_RoomList.
    /// </summary>
    private void CreatePlayer()
    {
        GameObject CharacterPlayer = Instantiate(Resources.Load("Interactive/Player/PlayerCharacter")) as GameObject;

        oPlayer = CharacterPlayer.GetComponent<PlayerController>();

        Room _Room = m_RoomList[0];

		CharacterPlayer.transform.parent = transform; 
		
        PlaceMovingObjectInRoom(_Room, CharacterPlayer);
        oPlayer.InitAbstract(_Room.m_Index, CharacterPlayer.transform, _Room.m_PositionX, _Room.m_PositionY);
    }
	
	/// <summary>
	/// Moves an object to a random spawn point of the room and removes that point so no two objects
	/// share it. Spawn points are local to the unrotated room, so their X/Z offset is turned by the
	/// room's Y rotation before being added to the cell centre. For example an offset (1, 0.5) in a
	/// room turned 90 degrees becomes (0.5, -1); with mRoomSize 4 in cell (2, 3) the object lands
	/// at (10.5, 0, 13). Angles not listed leave the offset at zero, and height is always 0.
	/// </summary>
	private void PlaceMovingObjectInRoom(Room _Room, GameObject oMovingObj)
	{
            int posIndex = Random.Range(0, _Room._roomInfo.oRandomPosList.Count);

            Vector3 tPos = _Room._roomInfo.oRandomPosList[posIndex].localPosition;
            Vector3 finalPos = Vector3.zero;


            _Room._roomInfo.oRandomPosList.RemoveRange(posIndex, 1);



            Vector3 mNewPos = Vector3.zero;


            // Rounding lets an angle such as 89.99 still match the whole-degree cases.
            switch (Mathf.RoundToInt(_Room._transform.localEulerAngles.y))
            {
                case 0:
                    mNewPos.x = tPos.x;
                    mNewPos.z = tPos.z;

                    break;
                case 90:
                    mNewPos.x = tPos.z;
                    mNewPos.z = -tPos.x;

                    break;
                case 180:
                    mNewPos.x = -tPos.x;
                    mNewPos.z = -tPos.z;

                    break;
                case -90:
                case 270:
                    mNewPos.x = -tPos.z;
                    mNewPos.z = tPos.x;

                    break;
                default:
                    break;
            }


            finalPos.x = _Room.m_PositionX * mRoomSize + mRoomSize / 2 + mNewPos.x;
            finalPos.z = _Room.m_PositionY * mRoomSize + mRoomSize / 2 + mNewPos.z;



            oMovingObj.transform.localPosition = finalPos;
	}
	
	 /// <summary>
	 /// Asks each room for 2 to 4 breakables; the integer Random.Range excludes 5.
	 /// </summary>
	 private void CreateBreakable()
    {
        foreach (Room _Room in m_RoomList)
        {
            _Room.SpawnBreakable(Random.Range(2,5));
        }
    }
	
	 /// <summary>
	 /// Each room gets 2 or 3 trees, since the upper bound 4 is excluded.
	 /// </summary>
	 private void CreateTree()
    {
        foreach (Room _Room in m_RoomList)
        {
            _Room.SpawnTree(Random.Range(2,4));
        }
    }

    /// <summary>
    /// Public helper that instantiates a prefab by its Resources path.
    /// </summary>
    public GameObject doInstanciate(string sObject)
    {
        return Instantiate(Resources.Load(sObject)) as GameObject;
    }

    /// <summary>
    /// Places m_Door keyed doors spaced along the main path, with one key before each. Interval is
    /// m_Room/(m_Door+1) in integer division, and door i sits in room (i+1)*Interval + 1; with
    /// m_Room 10 and m_Door 2, Interval is 3 and doors go in rooms 4 and 7. Each door is set on the
    /// edge shared with the previous room on the path.
    /// </summary>
    private void CreateDoor()
    {
        m_DoorRef = new List<Door>();
		
		List<Room> availableRoom;
		
		
			for(int i = 0; i < Info.m_Door; i ++)
			{
				availableRoom = new List<Room>();
				
				bool bUp = false, bDown = false, bRight = false, bLeft = false;
				
				int Interval = (int)Mathf.Floor(Info.m_Room/(Info.m_Door+1));
				
				int doorRoomIndex = ((i+1)*Interval) +  1;	

				Room _Room = GetRoomAtIndex(doorRoomIndex);
					
				_Room.bHaveDoor = true;

				// The neighbour whose value plus 1 equals this room's index is the room just
				// before it on the main path.
				if(_Room.m_PositionX+1 < Info.m_MazeSize && mLevelMap[_Room.m_PositionX+1][_Room.m_PositionY] +1 == _Room.m_Index)
				{
					bDown = true;
				}
				if(_Room.m_PositionX-1 >= 0 && mLevelMap[_Room.m_PositionX-1][_Room.m_PositionY] +1 == _Room.m_Index)
				{
					bUp = true;
				}
				if(_Room.m_PositionY+1 < Info.m_MazeSize && mLevelMap[_Room.m_PositionX][_Room.m_PositionY+1] +1 == _Room.m_Index)
				{
					bRight = true;
				}
				if(_Room.m_PositionY-1 >= 0 && mLevelMap[_Room.m_PositionX][_Room.m_PositionY-1] +1 == _Room.m_Index)
				{
					bLeft = true;
				}
					
				GameObject oDoor = Instantiate(Resources.Load("donjonBlock/Door/DoorBlock")) as GameObject;
				
				Vector3 tPos = Vector3.zero;
				Door _doorAi = oDoor.GetComponent<Door>();
				
				oDoor.transform.parent = transform;
				
				tPos.x = _Room.m_PositionX * mRoomSize + mRoomSize/2;
				tPos.z = _Room.m_PositionY * mRoomSize + mRoomSize/2;
				
				// Shift the door half a cell from the centre toward that neighbour; doors facing
				// +X or +Z are marked bReverseDoor, doors on an X-side edge keep rotation 0 and
				// Z-side edges turn -90.
				if(bUp){tPos.x -= mRoomSize/2;}
				if(bDown){_doorAi.bReverseDoor = true; tPos.x += mRoomSize/2;}

                if (bRight) { tPos.z += mRoomSize / 2; _doorAi.bReverseDoor = true; }
				if(bLeft){tPos.z -= mRoomSize/2;}
				
				Debug.Log("bUp : "+bUp+" / bDown : "+bDown+" / bRight : "+bRight+" / bLeft : "+bLeft);
				
				if(bUp || bDown)
				{
					oDoor.transform.localEulerAngles = new Vector3(0,0,0);
				}else{
					oDoor.transform.localEulerAngles = new Vector3(0,-90,0);
				}
				
				oDoor.transform.localPosition = tPos;
				
				_doorAi.InitAbstract(_Room.m_Index, oDoor.transform,  _Room.m_PositionX, _Room.m_PositionY);
				m_DoorRef.Add(_doorAi);
				
				
				
				
				// Chooses the key room among rooms after the previous door room (index above
				// i*Interval + 1) and before this door, skipping the start room and rooms that
				// already hold a key. Side rooms win, the largest fractional part first, so 3.2
				// beats 2.1; a tie replaces the current pick when Random.Range(0, 100) exceeds 50,
				// 49 times in 100. With no side room, bestIndex stays 0 and a candidate is drawn
				// at random.
				float bestIndex = 0;
				float bestAccuracy = 0;

                    foreach (Room _r in m_RoomList)
                    {
                        if (_r.m_Index > 1 && _r.m_Index > (i * Interval) + 1 && _r.m_Index < _Room.m_Index && !_r.bHaveKey)
                        {
                            availableRoom.Add(_r);

                            if (_r.m_Index != Mathf.Floor(_r.m_Index))
                            {
                                float index = _r.m_Index - Mathf.Floor(_r.m_Index);
                                if (index > bestAccuracy)
                                {
                                    bestAccuracy = index;
                                    bestIndex = _r.m_Index;
                                }
                                else if (index == bestAccuracy)
                                {
                                    if (Random.Range(0, 100) > 50)
                                    {
                                        bestAccuracy = index;
                                        bestIndex = _r.m_Index;
                                    }
                                }
                            }
                        }
                    }

                    if (bestIndex == 0)
                    {
                        _Room = availableRoom[Random.Range(0, availableRoom.Count)];
                    }
                    else
                    {
                        _Room = GetRoomAtIndex(bestIndex);
                    }

                    _Room.bHaveKey = true;
			}
     }
	
	/// <summary>
	/// Puts the boss door in the final room, index m_Room + 1, on the edge shared with room m_Room,
	/// using the same neighbour test and placement as CreateDoor. It is kept in mBossDoor so the
	/// end sequence can pan to it and open it.
	/// </summary>
	private void CreateBossDoor()
    {
        Room _Room;
		
		bool bUp = false, bDown = false, bRight = false, bLeft = false;
		
		
		Vector3 tPos = Vector3.zero;
		
		_Room = GetRoomAtIndex(Info.m_Room + 1);
					
		_Room.bHaveDoor = true;

        if (_Room.m_PositionX + 1 < Info.m_MazeSize && mLevelMap[_Room.m_PositionX + 1][_Room.m_PositionY] + 1 == _Room.m_Index)
        {
            bDown = true;
        }
       if (_Room.m_PositionX - 1 >= 0 && mLevelMap[_Room.m_PositionX - 1][_Room.m_PositionY] + 1 == _Room.m_Index)
        {
            bUp = true;
        }
       if (_Room.m_PositionY + 1 < Info.m_MazeSize && mLevelMap[_Room.m_PositionX][_Room.m_PositionY + 1] + 1 == _Room.m_Index)
        {
            bRight = true;
        }
       if (_Room.m_PositionY - 1 >= 0 && mLevelMap[_Room.m_PositionX][_Room.m_PositionY - 1] + 1 == _Room.m_Index)
        {
            bLeft = true;
        }

        GameObject oDoor = (GameObject)Instantiate(Resources.Load("donjonBlock/Door/DoorBoss"));
			
		tPos = Vector3.zero;
		Door _doorAi = oDoor.GetComponent<Door>();
		
		oDoor.transform.parent = transform;
		
		tPos.x = _Room.m_PositionX * mRoomSize + mRoomSize/2;
        tPos.z = _Room.m_PositionY * mRoomSize + mRoomSize / 2;
		
		if(bUp){tPos.x -= mRoomSize/2;}
        if (bDown) { _doorAi.bReverseDoor = true; tPos.x += mRoomSize / 2; }
        if(bRight){_doorAi.bReverseDoor = true; tPos.z += mRoomSize/2;}
		if(bLeft){tPos.z -= mRoomSize/2;}
		
		if(bUp || bDown)
		{
			oDoor.transform.localEulerAngles = new Vector3(0,0,0);
		}else{
			oDoor.transform.localEulerAngles = new Vector3(0,-90,0);
		}
		
		
		oDoor.transform.localPosition = tPos;
		
		_doorAi.InitAbstract(_Room.m_Index, oDoor.transform,  _Room.m_PositionX, _Room.m_PositionY);
        _doorAi.bBossDoor = true;
		mBossDoor = _doorAi;
		_doorAi.MoveCollider();
		
	}
	
	/// <summary>
	/// Instantiates a room prefab for each Room and places it at its cell centre. A neighbour
	/// counts as connected when it is a room whose index differs by at most 1 and either both
	/// indices are whole or both share the same whole part. So 3 links to 4 and to 3.1, 3 does not
	/// link to 5, and 3.1 does not link to 4 even when they touch. Here y+1 is called right, x+1
	/// down, y-1 left and x-1 up.
	/// </summary>
	private void CreateRoom()
	{
		int xPos = 0;
		int yPos = 0;
			
		bool bUp = false, bDown = false, bRight = false, bLeft = false;
		int NeighborCount = 0;
		GameObject oKit = null;		
		Vector3 tPos = Vector3.zero;
			
		foreach(Room _Room in m_RoomList)
		{
			bUp = false;
			bDown = false;
			bRight = false;
			bLeft = false;
			NeighborCount = 0;
			
			oKit = null;
			tPos = Vector3.zero;
			
			xPos = _Room.m_PositionX;
			yPos = _Room.m_PositionY;
						
			if (yPos+1 < Info.m_MazeSize && mLevelMap[xPos][yPos+1] != 0 && Mathf.Abs(_Room.m_Index - mLevelMap[xPos][yPos+1]) <= 1) 
			{
				if((Mathf.Floor(_Room.m_Index) == _Room.m_Index && Mathf.Floor(mLevelMap[xPos][yPos+1]) == mLevelMap[xPos][yPos+1]) || Mathf.Floor(_Room.m_Index) == Mathf.Floor(mLevelMap[xPos][yPos+1]))
				{
					bRight = true; 
					NeighborCount++;
				}
			}
			if (xPos+1 < Info.m_MazeSize && mLevelMap[xPos+1][yPos] != 0 && Mathf.Abs(_Room.m_Index - mLevelMap[xPos+1][yPos]) <= 1)
			{
				if((Mathf.Floor(_Room.m_Index) == _Room.m_Index && Mathf.Floor(mLevelMap[xPos+1][yPos]) == mLevelMap[xPos+1][yPos]) || Mathf.Floor(_Room.m_Index) == Mathf.Floor(mLevelMap[xPos+1][yPos]))
				{
					bDown = true; 
					NeighborCount++;
				}
			}
			if (yPos-1 >= 0 && mLevelMap[xPos][yPos-1] != 0 && Mathf.Abs(_Room.m_Index - mLevelMap[xPos][yPos-1]) <= 1)
			{
				if((Mathf.Floor(_Room.m_Index) == _Room.m_Index && Mathf.Floor(mLevelMap[xPos][yPos-1]) == mLevelMap[xPos][yPos-1]) || Mathf.Floor(_Room.m_Index) == Mathf.Floor(mLevelMap[xPos][yPos-1]))
				{
					bLeft = true; 
					NeighborCount++;
				}
			}
			if (xPos-1 >= 0 && mLevelMap[xPos-1][yPos] != 0 && Mathf.Abs(_Room.m_Index - mLevelMap[xPos-1][yPos]) <= 1)
			{
				if((Mathf.Floor(_Room.m_Index) == _Room.m_Index && Mathf.Floor(mLevelMap[xPos-1][yPos]) == mLevelMap[xPos-1][yPos]) || Mathf.Floor(_Room.m_Index) == Mathf.Floor(mLevelMap[xPos-1][yPos]))
				{
					bUp = true; 
					NeighborCount++;
				}
			}

            // The connection count and sides pick the pool; for a single opening, a right side
            // draws from the Left pool and a left side from the Right pool.
            switch (NeighborCount)
            {
                case 1:
					
					if(!m_CurrentLevelInfo.m_JoustingRoom)
					{
	                  	if (bUp) { oKit = (GameObject)Instantiate(Door1_Room_Up[Random.Range(0, Door1_Room_Up.Length)]); }
	                	if (bDown) { oKit = (GameObject)Instantiate(Door1_Room_Down[Random.Range(0, Door1_Room_Down.Length)]); }
	                	if (bRight) { oKit = (GameObject)Instantiate(Door1_Room_Left[Random.Range(0, Door1_Room_Left.Length)]); }
	                	if (bLeft) { oKit = (GameObject)Instantiate(Door1_Room_Right[Random.Range(0, Door1_Room_Right.Length)]); }
						
					}else{
						
						if (bUp) { oKit = (GameObject)Instantiate(Door1_Room_Up_Jousting[Random.Range(0, Door1_Room_Up_Jousting.Length)]); }
	                	// In a jousting level, a single opening down (x+1) records exit cell (x,
	                	// y+1) with rotation 0, and a single opening left (y-1) records (x+1, y)
	                	// with rotation 90, for CreateForest to use.
	                	if (bDown) 
						{ 
							m_EmptyTileRotate = 0;
							mJoustExitX = xPos;
                            mJoustExitY = yPos + 1;
							oKit = (GameObject)Instantiate(Door1_Room_Down_Jousting[Random.Range(0, Door1_Room_Down_Jousting.Length)]); 
						}
	                	if (bRight) { oKit = (GameObject)Instantiate(Door1_Room_Left_Jousting[Random.Range(0, Door1_Room_Left_Jousting.Length)]); }
	                	if (bLeft) 
						{ 
							m_EmptyTileRotate = 90;
							mJoustExitX = xPos + 1;
                            mJoustExitY = yPos;
							oKit = (GameObject)Instantiate(Door1_Room_Right_Jousting[Random.Range(0, Door1_Room_Right_Jousting.Length)]); 
						}
						
					}
					
                    break;
                case 2:
                    if (bLeft && bRight) { oKit = (GameObject)Instantiate(Door2_Room_Straith_LR[Random.Range(0, Door2_Room_Straith_LR.Length)]); }
                    else if (bUp && bDown) { oKit = (GameObject)Instantiate(Door2_Room_Straith_UD[Random.Range(0, Door2_Room_Straith_UD.Length)]); }
                    else if (bDown && bLeft) { oKit = (GameObject)Instantiate(Door2_Room_Corner_DL[Random.Range(0, Door2_Room_Corner_DL.Length)]); }
                    else if (bDown && bRight) { oKit = (GameObject)Instantiate(Door2_Room_Corner_DR[Random.Range(0, Door2_Room_Corner_DR.Length)]); }
                    else if (bUp && bLeft) { oKit = (GameObject)Instantiate(Door2_Room_Corner_UL[Random.Range(0, Door2_Room_Corner_UL.Length)]); }
                    else { oKit = (GameObject)Instantiate(Door2_Room_Corner_UR[Random.Range(0, Door2_Room_Corner_UR.Length)]); }
                    break;
                case 3:
                  // With three connections exactly one flag is false, so exactly one of these
                  // lines runs, each pool standing for one closed side.
                  if (!bUp) { oKit = (GameObject)Instantiate(Door3_Room_T[Random.Range(0, Door3_Room_T.Length)]); }
                  if (!bDown) { oKit = (GameObject)Instantiate(Door3_Room_D[Random.Range(0, Door3_Room_D.Length)]); }
                  if (!bLeft) { oKit = (GameObject)Instantiate(Door3_Room_L[Random.Range(0, Door3_Room_L.Length)]); }
                  if (!bRight) { oKit = (GameObject)Instantiate(Door3_Room_R[Random.Range(0, Door3_Room_R.Length)]); }
                    break;
                case 4:
                    oKit = (GameObject)Instantiate(Door4_Room[Random.Range(0, Door4_Room.Length)]);
                    break;
            }
			
			
			
			// PlaceMovingObjectInRoom later reads this room's rotation through _transform.
			_Room.SetRoomTransform(oKit.transform);
			
			_Room._transform.parent = transform;
			
			tPos.x = xPos * mRoomSize + mRoomSize/2;
            tPos.z = yPos * mRoomSize + mRoomSize / 2;
			
			_Room._transform.localPosition = tPos;
			
		}
		
	}

    /// <summary>
    /// Allocates both square grids; 0 in mLevelMap and null in m_RoomRef mark a free cell, and
    /// every path step tests for 0 before claiming a cell.
    /// </summary>
    private void CreateEmptyMaze()
    {
        mLevelMap = new float[Info.m_MazeSize][];
		m_RoomRef = new Room[Info.m_MazeSize][];
        for (int i = 0; i < Info.m_MazeSize; i++)
        {
            mLevelMap[i] = new float[Info.m_MazeSize];
			m_RoomRef[i] = new Room[Info.m_MazeSize];
            for (int j = 0; j < Info.m_MazeSize; j++)
            {
                mLevelMap[i][j] = 0;
				m_RoomRef[i][j] = null;
            }
        }
    }

    private void ShowMazeInDebug()
    {
        string line = string.Empty;

        for (int i = 0; i < Info.m_MazeSize; i++)
        {
            line = "[";

            for (int j = 0; j < Info.m_MazeSize; j++)
            {
                line += mLevelMap[i][j].ToString();
                if (mLevelMap[i][j] == (int)mLevelMap[i][j]) { if (mLevelMap[i][j] < 10) { line += " "; } }
                line += ",";
            }
            line += "]";
            Debug.Log("Line " + i + " : " + line);
        }
    }

    private void CreateStartPos()
    {
        //Random Pos
        mCurrentPosX = Random.Range(1, Info.m_MazeSize - 1);
        // The integer Random.Range excludes its upper bound, so the start lands in
        // 1..m_MazeSize-2, one cell in from every edge; with size 8 that is 1..6.
        mCurrentPosY = Random.Range(1, Info.m_MazeSize - 1);

        mCurrentIndex = 1; //Start Room

        mLevelMap[mCurrentPosX][mCurrentPosY] = mCurrentIndex;

        Room _Room = new Room();
        _Room.registerInfo(mCurrentIndex, mCurrentPosX, mCurrentPosY);

        m_RoomList.Add(_Room);
		m_RoomRef[mCurrentPosX][mCurrentPosY] = _Room;
    }

    /// <summary>
    /// Grows side rooms off existing rooms, one cell per success, until m_SidePath have been added
    /// or mMaxLoopBeforeForfeit * m_SidePath attempts are used. Each attempt draws a random room
    /// that is not the start, not index m_Room, not the final room and not already a branch point;
    /// it is flagged m_IsAnnex, and the flag is cleared again if it has no free neighbour. Since
    /// new side rooms join m_RoomList, a branch can later grow from a side room, giving 3.1 then
    /// 3.2.
    /// </summary>
    private void CreateSecondaryPath()
    {
        int loop = 0;
        int branchCount = 0;
        float chosenRoomIndex = 0;
        int chosenRoomPosX;
        int chosenRoomPosY;
        int DirSelection;

        bool bDown, bUp, bRight, bLeft;
        int stepCount;

        bool isRepeat;
        List<int> tempDir = new List<int>();
        int Multipath;

        bool bSelected;
		int RoomChoice = 0;
        for (; loop < mMaxLoopBeforeForfeit * Info.m_SidePath; loop++)
        {

            bDown = false;
            bUp = false;
            bRight = false;
            bLeft = false;
            isRepeat = false;
            stepCount = 0;
            DirSelection = 5;
            bSelected = false;
			
			while(!bSelected)
			{
				RoomChoice = Random.Range(0,m_RoomList.Count);
				
				chosenRoomIndex = m_RoomList[RoomChoice].m_Index;
				if(chosenRoomIndex != 1 && chosenRoomIndex != Info.m_Room && !m_RoomList[RoomChoice].m_IsAnnex && !m_RoomList[RoomChoice].bFinalRoom)
				{
					m_RoomList[RoomChoice].m_IsAnnex = true;
					bSelected = true;
				}
			}
			
            chosenRoomPosX = m_RoomList[RoomChoice].m_PositionX;
            chosenRoomPosY = m_RoomList[RoomChoice].m_PositionY;

			
			
            //Check Room next to it
            if (chosenRoomPosY + 1 < Info.m_MazeSize && mLevelMap[chosenRoomPosX][chosenRoomPosY + 1] == 0) 
			{
				bDown = true; 
				stepCount++;
			}
            if (chosenRoomPosX + 1 < Info.m_MazeSize && mLevelMap[chosenRoomPosX + 1][chosenRoomPosY] == 0) 
			{
				bRight = true; 
				stepCount++;
			}
            if (chosenRoomPosY - 1 >= 0 && mLevelMap[chosenRoomPosX][chosenRoomPosY - 1] == 0) 
			{
				bUp = true; 
				stepCount++;
			}
            if (chosenRoomPosX - 1 >= 0 && mLevelMap[chosenRoomPosX - 1][chosenRoomPosY] == 0) 
			{
				bLeft = true; 
				stepCount++;
			}


            if (stepCount > 0)
            {
                tempDir = new List<int>(); ;
                if (bDown) { tempDir.Add(0); }
                if (bRight) { tempDir.Add(1); }
                if (bUp) { tempDir.Add(2); }
                if (bLeft) { tempDir.Add(3); }
                // Direction codes match CreateExpeditionPath: 0 is y+1, 1 is x+1, 2 is y-1, 3 is
                // x-1. Unlike main-path steps, side rooms take edge cells with no preference
                // against them.
                DirSelection = tempDir[Random.Range(0, stepCount)];
				
				switch(DirSelection)
				{
                    case 0:
                        chosenRoomPosY += 1;
                       break;
                    case 1:
                        chosenRoomPosX += 1;
                       break;
                    case 2:
                        chosenRoomPosY -= 1;
                       break;
                    case 3:
                        chosenRoomPosX -= 1;
                       break;
				}
				
				
				// The child index is the parent's plus 0.1, which CreateRoom uses to join it only
				// to rooms sharing its whole part.
				chosenRoomIndex += 0.1f;
				
                mLevelMap[chosenRoomPosX][chosenRoomPosY] = chosenRoomIndex;
				
                Room _Room = new Room();
                _Room.registerInfo(chosenRoomIndex, chosenRoomPosX, chosenRoomPosY);
				
				
                m_RoomList.Add(_Room);
				m_RoomRef[chosenRoomPosX][chosenRoomPosY] = _Room;
				
                branchCount++;

                if (branchCount >= Info.m_SidePath)
                {
                    // Pushes the counter to the limit so the for loop ends.
                    loop = mMaxLoopBeforeForfeit * Info.m_SidePath;
                }
            }
			else
			{
				m_RoomList[RoomChoice].m_IsAnnex = false;
			}
        }
    }
	
	private void CreateJoustingExit()
	{
		Room _Room = new Room();
        _Room.registerInfo(1.1f, mJoustExitX , mJoustExitY);
		
		m_RoomList.Add(_Room);
		m_RoomRef[mJoustExitX][mJoustExitY] = _Room;
	}

    /// <summary>
    /// Random walk that lays out the main path from the start room, numbering each new cell with
    /// the next whole index until index m_Room + 1 exists, or m_Room for a jousting level; with
    /// m_Room 5, rooms 1 to 6 are created and room 6 is marked final. Free neighbours away from the
    /// outer edge are preferred, and edge cells are taken only when nothing else is free. When no
    /// neighbour is free the walk is stuck: it restarts the whole build through DoMaze and returns
    /// false.
    /// </summary>
    private bool CreateExpeditionPath()
    {
        //Look next to it
        bool bSuccess = true;
        bool bDown = false, bUp = false, bRight = false, bLeft = false, AUp = false, ADown = false, ARight = false, ALeft = false;
        int moreStepCount, lessStepCount;

        List<int> tempDirList;
        int DirSelection;
		int iMax = m_CurrentLevelInfo.m_Room+1;
		
		if(m_CurrentLevelInfo.m_JoustingRoom)
		{
			iMax = m_CurrentLevelInfo.m_Room;
		}
		
		while (mCurrentIndex < iMax)
        {
            //Reset Var for loop
            bDown = false;
            bUp = false;
            bRight = false;
            bLeft = false;
            ADown = false;
            AUp = false;
            ARight = false;
            ALeft = false;
            moreStepCount = 0;
            lessStepCount = 0;
            DirSelection = 5;

            //Check Room next to it
            if (mCurrentPosY + 1 < Info.m_MazeSize && mLevelMap[mCurrentPosX][mCurrentPosY + 1] == 0) //Down
            {
                // A free cell on the last row or column goes to the fallback set instead of the
                // preferred one.
                if (mCurrentPosY + 1 < Info.m_MazeSize - 1) //Down condition   
                {
                    bDown = true;
                    moreStepCount++;
                }
                else
                {
                    ADown = true;
                    lessStepCount++;
                }
            }
            if (mCurrentPosX + 1 < Info.m_MazeSize && mLevelMap[mCurrentPosX + 1][mCurrentPosY] == 0) //Right
            {
                if (mCurrentPosX + 1 < Info.m_MazeSize - 1) //Right condition                
                {
                    bRight = true;
                    moreStepCount++;
                }
                else
                {
                    ARight = true;
                    lessStepCount++;
                }
            }
            if (mCurrentPosY - 1 >= 0 && mLevelMap[mCurrentPosX][mCurrentPosY - 1] == 0) //Up
            {
                if (mCurrentPosY - 1 >= 1) //Up condition
                {
                    bUp = true;
                    moreStepCount++;
                }
                else
                {
                    AUp = true;
                    lessStepCount++;
                }
            }
            if (mCurrentPosX - 1 >= 0 && mLevelMap[mCurrentPosX - 1][mCurrentPosY] == 0) //Left
            {
                if (mCurrentPosX - 1 >= 1) //Left condition
                {
                    bLeft = true;
                    moreStepCount++;
                }
                else
                {
                    ALeft = true;
                    lessStepCount++;
                }
            }

            if (moreStepCount == 0 && lessStepCount == 0)
            {
				
                Debug.Log("Can't finish this setup, start over... not a bug, shit happen!");

                bSuccess = false;
                DoMaze();
                break;
            }

            tempDirList = new List<int>();
            if (moreStepCount > 0)
            {
                if (bDown) { tempDirList.Add(0); }
                if (bRight) { tempDirList.Add(1); }
                if (bUp) { tempDirList.Add(2); }
                if (bLeft) { tempDirList.Add(3); }
                // Random.Range excludes its upper bound, so this draws a list position from 0 to
                // count-1.
                DirSelection = tempDirList[Random.Range(0, moreStepCount)];
            }
            else if (lessStepCount > 0)
            {
                if (ADown) { tempDirList.Add(0); }
                if (ARight) { tempDirList.Add(1); }
                if (AUp) { tempDirList.Add(2); }
                if (ALeft) { tempDirList.Add(3); }
                DirSelection = tempDirList[Random.Range(0, lessStepCount)];
            }
			

            switch (DirSelection)
            {
                case 0:
                    mCurrentPosY += 1;
                    break;
                case 1:
                    mCurrentPosX += 1;
                    break;
                case 2:
                    mCurrentPosY -= 1;
                    break;
                case 3:
                    mCurrentPosX -= 1;
                    break;
            }

            mCurrentIndex++;

            mLevelMap[mCurrentPosX][mCurrentPosY] = mCurrentIndex;
			
            Room _Room = new Room();
            _Room.registerInfo(mCurrentIndex, mCurrentPosX, mCurrentPosY);
			
            m_RoomList.Add(_Room);
			
			
		    m_RoomRef[mCurrentPosX][mCurrentPosY] = _Room;
		
			// Reached only in non-jousting levels, where the walk goes one room past m_Room.
			if(mCurrentIndex == Info.m_Room+1)
			{
				_Room.bFinalRoom = true;
			}
        }

        return bSuccess;
    }

    #endregion

    #region Get Room
    /// <summary>
    /// Linear search with exact float equality; returns the last room with that index, or null when
    /// none matches. Side-room indices must be passed exactly as stored, such as a value taken from
    /// m_Index.
    /// </summary>
    public Room GetRoomAtIndex(float mIndex)
    {
        Room returnRoom = null;

        foreach (Room room in m_RoomList)
        {
            if (room.m_Index == mIndex)
            {
                returnRoom = room;
            }
        }

        return returnRoom;
    }
    #endregion

    #region Reveal Tile/Enemy Around

    /// <summary>
    /// Forwards a tile position and index to every live enemy; each enemy's ActivateNear decides
    /// whether it reacts.
    /// </summary>
    public void ActivateEnemyNearTile(int mTileX, int mTileY, float mTileIndex)
    {

		foreach(MovingObject Enemy in m_EnemyRef)
		{
			Enemy.ActivateNear( mTileX,  mTileY,  mTileIndex);
		}
    }
	#endregion
    /// <summary>
    /// Drops the dead enemy from m_EnemyRef and updates the HUD count. When none remain and the
    /// player still has HP, a normal level plays the clear stinger and runs DoEndSequence 2 seconds
    /// later; a jousting level ends the game, after a 7 second celebration and zoom on the last
    /// entry of LevelInfoManager's list, or after 2 seconds otherwise. Invoke finds these methods
    /// by their string names, so renaming them breaks the chain without a compile error.
    /// </summary>
    public void KillEnemy(MovingObject _DeadEnemy)
    {
        for (int i = 0; i < m_EnemyRef.Count; i++)
        {
            if (m_EnemyRef[i] == _DeadEnemy)
            {
                m_EnemyRef.RemoveRange(i, 1);
            }
        }


        Singleton<GameplayManager>.Instance.Hud.SetEnemyCount(m_EnemyRef.Count);

        if (m_EnemyRef.Count == 0 && oPlayer.m_HP > 0)
        {
            if (!Info.m_JoustingRoom)
            {

                Singleton<TutorialManager>.Instance.ClearLevel();

                Singleton<FabricManager>.Instance.PlayStinger(FabricManagerID.SoundEvent.stng_pmk_complete, FabricManagerID.SoundEvent.mus_pmk_roam);

                Invoke("DoEndSequence", 2f);
            }
            else
            {

                if (Singleton<ProgressionManager>.Instance.m_CurrentLevel == (Singleton<LevelInfoManager>.Instance.m_LevelInfo.Length - 1))
                {


                    oPlayer.SuccessCelebration();

                    Invoke("DoEndgame", 7f);

                    _DeadEnemy.gameObject.SetActive(false);

                    CameraController.Instance.CelebrationZoom(8f);
                }
                else
                {
                    Invoke("DoEndgame", 2f);
                }

            }

        }


    }

    /// <summary>
    /// Pans the camera to the boss door, then opens it one second later through another Invoke.
    /// </summary>
    private void DoEndSequence()
    {
        CameraController.Instance.ForcePan(3.0f, mBossDoor._transform);
        Invoke("DoOpenBossDoor", 1f);
    }

    private void DoOpenBossDoor()
    {
        mBossDoor.OpenBossDoor();
    }

    /// <summary>
    /// Ends the game through GameplayManager, passing true.
    /// </summary>
    private void DoEndgame()
    {
        Singleton<GameplayManager>.Instance.doEndGame(true);
    }

}
