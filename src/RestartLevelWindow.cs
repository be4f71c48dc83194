using UnityEngine;

// The RestartLevel window: plays the Gameplay scene again (ProgressionManager.m_CurrentLevel is the level).
public class RestartLevelWindow : Window
{
	protected override void Start()
	{
		base.Start();

		PopSelf();
		Application.LoadLevel("Gameplay");
	}
}
