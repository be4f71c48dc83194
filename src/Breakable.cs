/*
 * Props and chests that break on their first interaction. They play their animation, drop their
 * collider and, 0.2 s later, spawn their content through DropGood. Coins are collected the moment
 * they spawn; chests multiply the coin value by five and show, then hide, their gold model.
 */
using UnityEngine;

public class Breakable : InteractiveObject
{
	
	public Animation oAnim;	
	bool bInterract=false;
	
	public enum Contain
	{
		key,
		potion,
		coin,
		attackUp,
		none
	};
	
	public Contain oContain = Contain.none;
	
	public GameObject oActiveFx;
	public GameObject oGold;
	
	public override void DoInteraction()
	{
		// The guard makes the interaction happen only once.
		if(bInterract == false)
		{
			bInterract = true;
			oAnim.Play();
			Invoke("DropGood",0.2f);
			// Removing the collider stops further clicks or hits on the broken object.
			Destroy(collider);
			
			if(oActiveFx!=null)
			{
				oActiveFx.SetActive(true);
			}
			
			
			
			if( m_Type == InteractiveObject.Type.breakable)
			{
				Singleton<FabricManager>.Instance.PlaySFX_2D (FabricManagerID.SoundEvent.mi_pmk_fern);
			}
			
			if( m_Type == InteractiveObject.Type.chest)
			{
				if(oContain == Contain.coin && oGold != null)
				{
					oGold.SetActive(true);
				}
				
				Singleton<FabricManager>.Instance.PlaySFX_2D (FabricManagerID.SoundEvent.mi_pmk_chest);
			}
		}
	}
	
	public void DropGood()
	{
		
		if(oContain!=Contain.none)
		{
		GameObject _collectable=null;
			switch (oContain)
    		{
     		 case Contain.coin:
			 // Integer Random.Range excludes the max. The value both picks the coin prefab and is
			 // the amount credited.
			 int _value = Random.Range(Singleton<LevelBuilder>.Instance.Info.m_GoldMin,Singleton<LevelBuilder>.Instance.Info.m_GoldMax);
			
			// E.g. 20 gold is not below 15 but is below 35, so the medium coin is spawned.
			if(_value < 15)
			{
				_collectable = Instantiate(Resources.Load("Collectable/CoinLow")) as GameObject;
				
			}
			else if(_value < 35)
			{
				_collectable = Instantiate(Resources.Load("Collectable/CoinMedium")) as GameObject;
				
			}
			else
			{
				_collectable = Instantiate(Resources.Load("Collectable/CoinHigh")) as GameObject;
				
			}
			if(m_Type == InteractiveObject.Type.chest)
			{
				Invoke("HideGold",1.25f);
				// A chest's 20 gold therefore credits 100.
				_collectable.GetComponent<Coin>().mMultiplier = 5;
			}
			
			_collectable.GetComponent<Coin>().DoCollect(_value);

      break;
			case Contain.key:
			_collectable = Instantiate(Resources.Load("Collectable/Key")) as GameObject;
			
			_collectable.GetComponent<Key>().DoCollect(0);
			
			break;
			case Contain.potion:
			
			_collectable = Instantiate(Resources.Load("Collectable/HpPotion")) as GameObject;
			
			break;
			
			case Contain.attackUp:
			
			
			break;
			}
			
			if(_collectable!=null)
			{
				// Parents the drop to the breakable's grandparent, one level above the room that
				// Room.SpawnBreakable put the breakable in, and lifts it 0.25 above the breakable.
				_collectable.transform.parent = _transform.parent.parent;
				Vector3 _pos = _transform.position;
				_pos.y += 0.25f;
				_collectable.transform.position = _pos;
			}
		}
	}

	
	void HideGold()
	{
		if(oContain == Contain.coin && oGold!=null)
		{
			oGold.SetActive(false);
		}
	}
}
