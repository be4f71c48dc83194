using UnityEngine;

// Analytics events. The Flurry service can't be reached, so the events go to the log.
public class FlurryManager : Singleton<FlurryManager>
{
	// event names (a level number or an item number is appended)
	public string s_LEVEL_STARTED = "LEVEL_STARTED_";
	public string s_LEVEL_COMPLETE = "LEVEL_COMPLETE_";
	public string s_LEVEL_FAILED = "LEVEL_FAILED_";
	public string s_LEVEL_QUIT = "LEVEL_QUIT_";
	public string s_SHOP_VISIT = "SHOP_VISIT";
	public string s_PURCHASE_SHIELD = "PURCHASE_SHIELD_";
	public string s_PURCHASE_ARMOR = "PURCHASE_ARMOR_";
	public string s_PURCHASE_SWORD = "PURCHASE_SWORD_";
	public string s_PURCHASE_HORSE = "PURCHASE_HORSE_";

	public void LogEvent(string _EventName)
	{
		Debug.Log("Flurry: " + _EventName);
	}

	public void LogEvent(string _EventName, string[] _Parameters)
	{
		Debug.Log("Flurry: " + _EventName + " " + string.Join(", ", _Parameters));
	}
}
