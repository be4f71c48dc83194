/*
 * Holds per-level setup data edited in the inspector and hands one entry to the level builder on
 * request. Each LevelInfo bundles maze layout, gold range, enemy drop rate, enemy slots, a
 * tutorial type and a LevelReward. GetLevelInit passes the selected entry straight to
 * LevelBuilder.InitLevel.
 */
using UnityEngine;

public class LevelInfoManager : Singleton<LevelInfoManager>
{
	public int m_TestLevel;
	
	public LevelInfo[] m_LevelInfo;
	[System.Serializable]
	public class LevelInfo
	{
		public string m_LevelName;
		
		public bool m_JoustingRoom;
		
		public int m_BossEnemy_Bronze;
		public int m_BossEnemy_Silver;
		public int m_BossEnemy_Gold;
		
		public int m_MazeSize = 5;
		public int m_Room = 12;
		public int m_SidePath = 2;
		public int m_Door = 1;
		public int m_GoldMin = 10;
		public int m_GoldMax = 20;
		public int m_EnemyDropRate = 20;
			
		public int m_Enemy_1;
		public int m_Enemy_2;
		public int m_Enemy_3;
		public int m_Enemy_4;
		public int m_Enemy_5;
		public int m_Enemy_6;
		public int m_Enemy_7;
		public int m_Enemy_8;
		
		public LevelReward m_Reward;

		public int m_TutorialType;
	}
	[System.Serializable]
	public class LevelReward
	{
		public int m_Gold;
		/// <summary>
		/// Equipment and title rewards default to None, so a level grants only gold unless an item
		/// is set.
		/// </summary>
		public ProgressionManager.ProgressionSaveInfo.Armor m_Armor = ProgressionManager.ProgressionSaveInfo.Armor.None;
		public ProgressionManager.ProgressionSaveInfo.Helmet m_Helmet = ProgressionManager.ProgressionSaveInfo.Helmet.None;
		public ProgressionManager.ProgressionSaveInfo.Sword m_Sword = ProgressionManager.ProgressionSaveInfo.Sword.None;
		public ProgressionManager.ProgressionSaveInfo.Title m_Title = ProgressionManager.ProgressionSaveInfo.Title.None;
	}
	
	
	protected static bool m_DontDestroyOnLoad = false;  //singleton


	// Use this for initialization
	public void Start ()
	{
		// Keeps this object alive across scene loads, so the level table stays reachable after
		// switching scenes.
		DontDestroyOnLoad(this);
	}
	
	public void GetLevelInit( int mLevel )
	{
		
		// mLevel is a zero-based index; a value outside 0 to Length-1 throws
		// IndexOutOfRangeException before InitLevel runs.
		Singleton<LevelBuilder>.Instance.InitLevel( m_LevelInfo[mLevel] );
	}
}
