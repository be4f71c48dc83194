/*
 * Heals the player by m_HpValue, capped at m_MaxHP, on the first collection only. It then removes
 * the collider and either plays the exit animation or destroys the object at once.
 */
using UnityEngine;

public class HpPotion : AbstractCollectable {
	
	public int m_HpValue = 5;
	
	/// <summary>
	/// Guards against a second collection while the exit animation plays.
	/// </summary>
	private bool bCollect = false;

    public Animation mAnimCollect;
	
	public override void DoCollect(int _value)
	{
		if(!bCollect)
		{
			LevelBuilder.Instance.oPlayer.m_HP += m_HpValue;
			if(LevelBuilder.Instance.oPlayer.m_HP > LevelBuilder.Instance.oPlayer.m_MaxHP)
			{
				LevelBuilder.Instance.oPlayer.m_HP = LevelBuilder.Instance.oPlayer.m_MaxHP;
			}
			Destroy(collider);
            if(mAnimCollect != null)
            {
                mAnimCollect.Play("Potion_Out");
            }
            else
            {
                Destroy(gameObject);
            }
			bCollect = true;
            Singleton<FabricManager>.Instance.PlaySFX_2D(FabricManagerID.SoundEvent.mi_pmk_health);
		}
	}
}
