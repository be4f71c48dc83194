/*
 * Singleton with an empty Start that declares its own static m_DontDestroyOnLoad flag, set to
 * false.
 */
using UnityEngine;

public class ExpeditionManager : Singleton <ExpeditionManager>
{
	protected static bool m_DontDestroyOnLoad = false;

	// ------------------------------------
	// Initialization
	// ------------------------------------
	void Start()
	{
	}
}
