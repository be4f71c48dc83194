using System.Collections.Generic;
using UnityEngine;

// The player's progress: gold, title, equipment and levels. Loads the saved game when it wakes.
public class ProgressionManager : Singleton<ProgressionManager>
{
	// number of items of each kind
	public const int NB_ITEMS = 4;

	[System.Serializable]
	public class ItemInfo
	{
		public bool m_Unlock;
		public bool m_Purchase;
		public bool m_Equip;
	}

	[System.Serializable]
	public class ProgressionSaveInfo
	{
		// the values of the item enums index the item arrays
		public enum Helmet
		{
			None = -1,
			Helmet_1 = 0,
			Helmet_2,
			Helmet_3,
			Helmet_4,
		}

		public enum Armor
		{
			None = -1,
			Armor_1 = 0,
			Armor_2,
			Armor_3,
			Armor_4,
		}

		public enum Sword
		{
			None = -1,
			Sword_1 = 0,
			Sword_2,
			Sword_3,
			Sword_4,
		}

		// the names form the keys result_popup_title_<Name>
		public enum Title
		{
			None,
			Squire,
			Knight,
			Baron,
			Champion,
			Lord,
		}

		public int m_NbGold;
		public int m_Title;

		public ItemInfo[] m_Helmet;
		public ItemInfo[] m_Armor;
		public ItemInfo[] m_Sword;
		public ItemInfo[] m_Horse;
	}

	[System.Serializable]
	public class LevelInfo
	{
		public bool m_Lock = true;
		public bool m_Reported;
	}

	// set on the launcher object
	public int m_CurrentLevel;
	public bool m_TestMode;

	[System.NonSerialized]
	private ProgressionSaveInfo m_SaveGameInfo;

	[System.NonSerialized]
	private List<LevelInfo> m_LevelInfos;

	public ProgressionSaveInfo SaveGameInfo
	{
		get
		{
			if (m_SaveGameInfo == null)
				NewGame();
			return m_SaveGameInfo;
		}
		set { m_SaveGameInfo = value; }
	}

	// The levels' progress, level 0 first
	public List<LevelInfo> LevelInfos
	{
		get
		{
			if (m_LevelInfos == null)
				NewGame();
			return m_LevelInfos;
		}
		set { m_LevelInfos = value; }
	}

	public override void Awake()
	{
		base.Awake();

		NewGame();
		SaveGameManager.LoadSaveGame(this);
	}

	// A new game: item 0 of each kind owned and equipped, level 0 open
	public void NewGame()
	{
		m_SaveGameInfo = new ProgressionSaveInfo();
		m_SaveGameInfo.m_NbGold = 0;
		m_SaveGameInfo.m_Title = (int)ProgressionSaveInfo.Title.None;
		m_SaveGameInfo.m_Helmet = NewItems();
		m_SaveGameInfo.m_Armor = NewItems();
		m_SaveGameInfo.m_Sword = NewItems();
		m_SaveGameInfo.m_Horse = NewItems();

		m_LevelInfos = new List<LevelInfo>();
		GetLevelInfo(0).m_Lock = false;
	}

	// The level's progress; the list grows on demand
	public LevelInfo GetLevelInfo(int _Level)
	{
		List<LevelInfo> levels = LevelInfos;
		while (levels.Count <= _Level)
		{
			levels.Add(new LevelInfo());
		}
		return levels[_Level];
	}

	private ItemInfo[] NewItems()
	{
		ItemInfo[] items = new ItemInfo[NB_ITEMS];
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = new ItemInfo();
		}
		items[0].m_Unlock = true;
		items[0].m_Purchase = true;
		items[0].m_Equip = true;
		return items;
	}
}
