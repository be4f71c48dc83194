/*
 * Shows the equipped knight texture and mesh, the horse texture, and one sword and one shield on a
 * menu model, loading them in Start and letting callers preview other items through UpdateVisual.
 */
using UnityEngine;

public class PlayerMenu : MonoBehaviour
{
	public SkinnedMeshRenderer m_KnightRenderer;
	public SkinnedMeshRenderer m_HorseRenderer;
    public GameObject[] m_SwordGameObj;
	public GameObject[] m_ShieldGameObjs;
	
	public MecanimControl m_MecanimHorse;
	public MecanimControl m_MecanimKnight;

	void Start ()
    {
        UpdateVisual();
	}
	
	/// <summary>
	/// A -1 argument falls back to the equipped item, and the shield slot reads the helmet index;
	/// each index must be valid for its array.
	/// </summary>
	public void UpdateVisual(int i_knight = -1, int i_Horse = -1, int i_Sword = -1, int i_Shield  = -1)
	{
		if(i_knight == -1)
		{
			i_knight = Singleton<EquipmentManager>.Instance.m_Equip_Armor;
		}
		
		if(i_Horse == -1)
		{
			i_Horse = Singleton<EquipmentManager>.Instance.m_Equip_Horse;
		}
		
		if(i_Sword == -1)
		{
			i_Sword = Singleton<EquipmentManager>.Instance.m_Equip_Sword;
		}
		
		if(i_Shield == -1)
		{
			i_Shield = Singleton<EquipmentManager>.Instance.m_Equip_Helmet;
		}
		
		m_KnightRenderer.materials[0].mainTexture = Singleton<EquipmentManager>.Instance.m_KnightTextures[i_knight];
		m_KnightRenderer.sharedMesh = Singleton<EquipmentManager>.Instance.m_KnightMeshs[i_knight];
		
		m_HorseRenderer.materials[0].mainTexture = Singleton<EquipmentManager>.Instance.m_HorseTextures[i_Horse];
		
		// Disable All Swords
		foreach(GameObject sword in m_SwordGameObj)
		{
			sword.SetActive(false);
		}
		m_SwordGameObj[i_Sword].SetActive(true);
		
		// Disable All Shields
		foreach(GameObject shield in m_ShieldGameObjs)
		{
			shield.SetActive(false);
		}
		
		m_ShieldGameObjs[i_Shield].SetActive(true);
	}
}
