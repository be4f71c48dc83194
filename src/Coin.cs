/*
 * A coin pickup whose DoCollect credits gold once, scaled by mMultiplier and truncated, to both
 * the level tally and EquipmentManager's gold. It then refreshes the HUD, plays its collect
 * animation and destroys itself three seconds later.
 */
using UnityEngine;

public class Coin : AbstractCollectable
{
	bool bCollect=false;
	
	public UILabel m_Amount;
	public Animation mAnimCollect;
	
	public float mMultiplier = 1;
	public override void DoCollect (int _value)
	{
		// Later calls are ignored.
		if(bCollect==false)
		{
			int _finalCoin = (int)(_value * mMultiplier);
			Singleton<LevelBuilder>.Instance.mCoinThisLevel += _finalCoin;
			Singleton<EquipmentManager>.Instance.Gold += _finalCoin;
			m_Amount.text = _finalCoin.ToString();
			
			m_Amount.transform.parent.GetComponent<FaceCamera>().LookAtCamera();
			
			Singleton<GameplayManager>.Instance.Hud.SetGold();
			
			Singleton<GameplayManager>.Instance.Hud.oCollectCoin.Play();
			
			Destroy(collider);
			mAnimCollect.Play();
			bCollect = true;
			
			
			Singleton<FabricManager>.Instance.PlaySFX_2D (FabricManagerID.SoundEvent.mi_pmk_gold);
			Invoke("DestroyMe",3);
		}
	}
	
	public void DestroyMe()
	{
		Destroy(gameObject);
	}
}
