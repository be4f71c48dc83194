using UnityEngine;

// The launcher: its object holds the managers of the whole run and is kept across scenes.
public class ApplicationManager : Singleton<ApplicationManager>
{
	public override void Awake()
	{
		m_DontDestroyOnLoad = true;
		base.Awake();
	}

	void Start()
	{
		// the overlay that fades between the scenes
		Singleton<WindowsManager>.Instance.PushWindow(WindowID.ID.MainBackground, 0, null);

		Application.LoadLevel("Gameplay");
	}
}
