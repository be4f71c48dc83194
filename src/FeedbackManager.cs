/*
 * Spawns feedback and death-effect prefabs chosen by FeedbackType and keeps their Feedback
 * components in a list until they are removed. addFeedback creates and registers an effect and
 * hands the target, type and text to Feedback.init. removeFeedback unregisters the effect and
 * destroys it. The list is created in Start, so addFeedback depends on Start having run.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeedbackManager : Singleton<FeedbackManager>
{
	public enum FeedbackType
	{
		block,
		positive,
		negative,
		IceKill,
		RockKill,
		StormKill,
		FireKill,
		DefaultKill,
		Vanish,
		ChargeHit,
	}
	
	public void addFeedback(Transform _tr,FeedbackType _type,string _Text)
	{
		GameObject NewFB = null;
		switch(_type)
		{
			case FeedbackType.IceKill:
				NewFB = Instantiate(oDeath_Ice) as GameObject;
				break;
			case FeedbackType.RockKill:
				NewFB = Instantiate(oDeath_Rock) as GameObject;
				break;
			case FeedbackType.StormKill:
				NewFB = Instantiate(oDeath_Storm) as GameObject;
				break;
			case FeedbackType.FireKill:
				NewFB = Instantiate(oDeath_Fire) as GameObject;
				break;
			case FeedbackType.DefaultKill:
				NewFB = Instantiate(oDeath_Default) as GameObject;
				break;
			case FeedbackType.negative:
				NewFB = Instantiate(oFeedback_Neg)as GameObject;
				break;
			case FeedbackType.positive:
				NewFB = Instantiate(oFeedback_Pos)as GameObject;
				break;
			// block, and any type without its own case, share the plain oFeedback prefab.
			case FeedbackType.block:
			default:
				NewFB = Instantiate(oFeedback)as GameObject;
				break;
			case FeedbackType.Vanish:
				NewFB = Instantiate(oVanishFx)as GameObject;
				break;
			case FeedbackType.ChargeHit:
				NewFB = Instantiate(oChargeHitFx)as GameObject;
				break;
		}
		// The effect is parented to the target's parent rather than to the target itself, which
		// makes it a sibling of _tr.
		NewFB.transform.parent = _tr.parent;
		Feedback script = NewFB.GetComponent<Feedback>();
		m_ListFeedback.Add(script);	
		script.init(_tr,_type,_Text);
	}
	
	public void removeFeedback(Feedback _feedback)
	{
		// Matches by reference. The matching entry is removed from the list and its GameObject
		// destroyed.
		for(int i = 0;i<m_ListFeedback.Count ; i++)
		{
			if(m_ListFeedback[i] == _feedback)
			{
				m_ListFeedback.RemoveRange(i, 1);
				GameObject.Destroy (_feedback.gameObject);
			}
		}
	}
	
	// list of gameobjects
	private List<Feedback> m_ListFeedback;
	
	//prefab    
	public GameObject oFeedback;
	public GameObject oFeedback_Pos;
	public GameObject oFeedback_Neg;
	
	//prefab death    
	public GameObject oDeath_Ice;
	public GameObject oDeath_Rock;
	public GameObject oDeath_Storm;
	public GameObject oDeath_Fire;
	public GameObject oDeath_Default;
	
	public GameObject oVanishFx;
	public GameObject oChargeHitFx;
	// Use this for initialization
	void Start () 
	{
		m_ListFeedback = new List<Feedback>();
	}
}
