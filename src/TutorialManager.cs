/*
 * Opens tutorial popups at fixed points of play, chosen by the current level from
 * ProgressionManager. On level 0, movement help appears just after start, combat help appears when
 * a door opens, and feature help appears shortly after the level is first cleared. Level 3 shows
 * the tournament help at start. Each Play method pushes a TutorialPopup and fills it with one
 * panel array. bTutoActive is raised with the movement tutorial and lowered only when the feature
 * popup reports its end.
 */
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>
{
	
	public TutorialPanel[] m_TutoPanelsMovement;
	public TutorialPanel[] m_TutoPanelsCombat;
	public TutorialPanel[] m_TutoPanelsFeatures;
    public TutorialPanel[] m_TutoPanelsTournament;
	
	/// <summary>
	/// Set on level 0 at start and cleared by tutoDone when the feature tutorial ends.
	/// </summary>
	public bool bTutoActive = false;
	
	/// <summary>
	/// Makes the feature tutorial play at most once per manager, even if ClearLevel is called
	/// again.
	/// </summary>
	private bool bPayClear;
	

	void Start()
	{
		if(Singleton<ProgressionManager>.Instance.m_CurrentLevel==0)
		{
			// Invoke looks methods up by name string, so renaming a Play method requires changing
			// this string too.
			Invoke("PlayTutoMovement", 0.1f);
			bTutoActive = true;
		}
		if(Singleton<ProgressionManager>.Instance.m_CurrentLevel==3)
		{
			Invoke("PlayTutoTournament", 0.1f);	
		}
	}
	
	public void OpenDoor()
	{
		// Unlike ClearLevel, this has no once-only flag, so each call on level 0 opens another
		// combat popup.
		if(Singleton<ProgressionManager>.Instance.m_CurrentLevel==0)
		{
			PlayTutoCombat();
		}
	}
	
	public void ClearLevel()
	{
		if(Singleton<ProgressionManager>.Instance.m_CurrentLevel==0 && !bPayClear )
		{
			bPayClear = true;
			// The 1.5 s delay lets the clear happen before the popup appears.
			Invoke("PlayTutoFeatures", 1.5f);
		}
	}
	
	private void PlayTutoMovement()
	{
		uint nActivePopup = Singleton<WindowsManager>.Instance.PushWindow(WindowID.ID.TutorialPopup, 0, null, "Popups");
    	// The id returned by PushWindow finds the new window; the cast must succeed for InitTuto
    	// to be reached.
    	TutorialPopup mPopup = Singleton<WindowsManager>.Instance.GetWindow(nActivePopup, 0) as TutorialPopup;
		mPopup.InitTuto( m_TutoPanelsMovement );
	}
	
	private void PlayTutoCombat()
	{
		uint nActivePopup = Singleton<WindowsManager>.Instance.PushWindow(WindowID.ID.TutorialPopup, 0, null, "Popups");
    	TutorialPopup mPopup = Singleton<WindowsManager>.Instance.GetWindow(nActivePopup, 0) as TutorialPopup;
		mPopup.InitTuto( m_TutoPanelsCombat );
	}
	private void PlayTutoFeatures()
	{
		uint nActivePopup = Singleton<WindowsManager>.Instance.PushWindow(WindowID.ID.TutorialPopup, 0, null, "Popups");
    	TutorialPopup mPopup = Singleton<WindowsManager>.Instance.GetWindow(nActivePopup, 0) as TutorialPopup;
		mPopup.InitTuto( m_TutoPanelsFeatures );
		// Only the feature popup gets an end callback, so it alone can lower bTutoActive.
		mPopup.callbackEnd = tutoDone;
	
	}
	private void PlayTutoTournament()
	{
		uint nActivePopup = Singleton<WindowsManager>.Instance.PushWindow(WindowID.ID.TutorialPopup, 0, null, "Popups");
    	TutorialPopup mPopup = Singleton<WindowsManager>.Instance.GetWindow(nActivePopup, 0) as TutorialPopup;
		mPopup.InitTuto( m_TutoPanelsTournament);
	}
	
	private void tutoDone()
	{
		bTutoActive = false;
	}

}
