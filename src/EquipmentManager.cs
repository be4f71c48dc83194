/*
 * Keeps the knight's equipment choices, gold and shop tables, and mirrors each change into
 * ProgressionManager's SaveGameInfo. Start reads back which item of each kind is equipped and the
 * saved gold. After that, DoEquip, DoUnlock and the Gold setter write straight into the save data,
 * while IsPurchase and IsUnlock read from it. Item indices run from 0 to
 * ProgressionManager.NB_ITEMS - 1 and index the per-kind save arrays m_Helmet, m_Armor, m_Sword
 * and m_Horse.
 */
using UnityEngine;

public class EquipmentManager : Singleton<EquipmentManager>
{
	// ------------------------------------
	// Attributes
	// ------------------------------------
	
	public enum equipmentType
	{
		Helmet,
		Armor,
		Sword,
		Horse,
	}
	
	// The Set of Mesh
	public Mesh[] m_KnightMeshs;

	// The Set of Textures
	public Texture[] m_KnightTextures;
	public Texture[] m_HorseTextures;
	
	// Cost (Gold)
	public int[] mPriceHelmet;
	public int[] mPriceArmor;
	public int[] mPriceSword;
	public int[] mPriceHorse;
	
	// IShop values
	public int[] mValueHelmet;
	public int[] mValueArmor;
	public int[] mValueSword;
	public int[] mValueHorse;
	
	// the currently equip
	[HideInInspector]
	public int m_Equip_Helmet;
	[HideInInspector]
	public int m_Equip_Armor;
	[HideInInspector]
	public int m_Equip_Sword ;
	[HideInInspector]
	public int m_Equip_Horse ;
	
	int m_Gold;
	// ------------------------------------
	// Accessor
	// ------------------------------------

	public int Gold
	{
		get { return m_Gold; }
		// Writing Gold also copies the value into the save data. Start fills m_Gold directly
		// instead, so loading never writes back.
		set 
		{ 
			m_Gold = value ; 
			Singleton<ProgressionManager>.Instance.SaveGameInfo.m_NbGold = m_Gold; 
        }
	}

	// ------------------------------------
	// Initialization
	// ------------------------------------
	void Start () 
	{
		GetCurrentlyEquip ();
		m_Gold = Singleton<ProgressionManager>.Instance.SaveGameInfo.m_NbGold;
	}
	
	/// <summary>
	/// Scans every slot of each kind. If several slots are flagged m_Equip, the highest index wins;
	/// if none is flagged, the field keeps its default of 0.
	/// </summary>
	void GetCurrentlyEquip()
	{
		for(int i = 0; i < ProgressionManager.NB_ITEMS; ++i)
		{
			if(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Helmet[i].m_Equip)
				m_Equip_Helmet = i;
			if(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Armor[i].m_Equip)
				m_Equip_Armor = i;
			if(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Sword[i].m_Equip)
				m_Equip_Sword = i;
			if(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Horse[i].m_Equip)
				m_Equip_Horse = i;
		}
	}


	/// <summary>
	/// Walks all NB_ITEMS slots of the chosen kind, equipping slot currentEquip and clearing
	/// m_Equip on every other slot, so at most one item per kind stays equipped. Equipping also
	/// marks the item purchased. Example: DoEquip(Sword, 2) leaves m_Sword[2] equipped and
	/// purchased, every other sword slot unequipped, and m_Equip_Sword at 2. If currentEquip is
	/// outside 0..NB_ITEMS-1, every slot is cleared and the m_Equip field keeps its old value.
	/// </summary>
	public void DoEquip(equipmentType oType, int currentEquip)
	{
		for(int i=0; i<ProgressionManager.NB_ITEMS;++i)
		{
			switch(oType){
				case EquipmentManager.equipmentType.Helmet:
					if(i==currentEquip){
						m_Equip_Helmet = i; 
						Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Helmet[i].m_Equip = true;
						Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Helmet[i].m_Purchase = true;
					}	else{
						Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Helmet[i].m_Equip=false;
					}
					break;
				case EquipmentManager.equipmentType.Armor:
					if(i==currentEquip){
						m_Equip_Armor = i; 
						Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Armor[i].m_Equip = true;
						Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Armor[i].m_Purchase = true;
					}	else{
						Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Armor[i].m_Equip=false;
					}
					break;
				case EquipmentManager.equipmentType.Sword:
					if(i==currentEquip){
						m_Equip_Sword = i; 
						Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Sword[i].m_Equip = true;
						Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Sword[i].m_Purchase = true;
					}else{
						Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Sword[i].m_Equip=false;
					}
					break;
				case EquipmentManager.equipmentType.Horse:
					if(i==currentEquip){
						m_Equip_Horse = i;
						Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Horse[i].m_Equip = true;
						Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Horse[i].m_Purchase = true;
					}else{
						Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Horse[i].m_Equip=false;
					}
					break;
			} 
		}
	}
	
	/// <summary>
	/// Reads the m_Purchase flag of one saved item. Horses skip the lookup and report true whatever
	/// the index.
	/// </summary>
	public bool IsPurchase(equipmentType oType, int currentEquip)
	{
		bool isPurchased = false;
		switch(oType)
		{
		case EquipmentManager.equipmentType.Helmet:
			if(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Helmet[currentEquip].m_Purchase == true)
				isPurchased = true;
			break;
		case EquipmentManager.equipmentType.Armor:
			if(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Armor[currentEquip].m_Purchase == true)
			isPurchased = true;
			break;
		case EquipmentManager.equipmentType.Sword:
			if(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Sword[currentEquip].m_Purchase == true)
			isPurchased = true;
			break;
		case EquipmentManager.equipmentType.Horse:
			isPurchased = true;
			break;
		}
		return isPurchased;
	}

	/// <summary>
	/// Same pattern as IsPurchase, applied to the m_Unlock flag; horses are again reported unlocked
	/// without a lookup.
	/// </summary>
	public bool IsUnlock(EquipmentManager.equipmentType oType, int currentEquip)
	{
		bool isUnlock = false;
		switch(oType)
		{
		case EquipmentManager.equipmentType.Helmet:
			if(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Helmet[currentEquip].m_Unlock == true)
				isUnlock = true;
			break;
		case EquipmentManager.equipmentType.Armor:
			if(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Armor[currentEquip].m_Unlock == true)
				isUnlock = true;
			break;
		case EquipmentManager.equipmentType.Sword:
			if(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Sword[currentEquip].m_Unlock == true)
				isUnlock = true;
			break; 
		case EquipmentManager.equipmentType.Horse:
			isUnlock = true;
			break;
		}
		return isUnlock;
	}

	/// <summary>
	/// Sets the m_Unlock flag of one saved item. Unlike IsUnlock, the horse case does write to the
	/// save data.
	/// </summary>
	public void DoUnlock(EquipmentManager.equipmentType oType, int currentEquip)
	{
		switch(oType)
		{
		case EquipmentManager.equipmentType.Helmet: 
			Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Helmet[currentEquip].m_Unlock = true;
			break;
		case EquipmentManager.equipmentType.Armor:
			Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Armor[currentEquip].m_Unlock = true;
			break;
		case EquipmentManager.equipmentType.Sword:
			Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Sword[currentEquip].m_Unlock = true;
			break;
		case EquipmentManager.equipmentType.Horse:
			Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Horse[currentEquip].m_Unlock = true;
			break;

		}
	}


}
