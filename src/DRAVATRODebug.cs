using UnityEngine;

// Debug helpers.
public static class DRAVATRODebug
{
	// Logs the message as an error when the condition is false
	public static void AssertFail(bool _Condition, string _Message)
	{
		if (!_Condition)
		{
			Debug.LogError(_Message);
		}
	}
}
