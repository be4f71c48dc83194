using UnityEngine;

// Base of the game's managers: one live instance of T, found through Instance.
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	// When true, the instance's object is kept across scene loads
	protected static bool m_DontDestroyOnLoad = false;

	private static T m_Instance;

	// The live instance, else the one found in the scene, else null
	public static T Instance
	{
		get
		{
			// A destroyed instance compares equal to null: look again
			if (m_Instance == null)
			{
				m_Instance = FindObjectOfType<T>();
			}
			return m_Instance;
		}
	}

	public virtual void Awake()
	{
		m_Instance = this as T;
		if (m_DontDestroyOnLoad)
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
