/*
 * Runs one level's session. Awake decides whether the level is a tournament. Start then plays the
 * level music and pushes the HUD, and doEndGame ends play by disabling input and pushing the
 * result popup. Outside tournaments, the music switches between roaming and battle tracks as
 * SpottedByEnemies crosses zero. WindowStateChange is registered when the HUD is pushed; it pauses
 * time and input when the HUD loses focus and resumes them when it regains focus.
 */
using UnityEngine;

public class GameplayManager : Singleton<GameplayManager>
{
	public bool               m_win;
	public Camera             m_GameCamera;
    private int               m_SpottedByEnemies = 0;
    private bool              m_IsTournament = false;
	private bool              m_IsGameStarted = false;
	private bool              m_IsGamePaused = false;

	private HudWindow         oHud;
    private	float             oMusicTime;
	private float             m_LastTimeSpot;
    private bool              m_CombatMusic;

    public int SpottedByEnemies 
    {

        get { return m_SpottedByEnemies; }
        set 
        { 

            // Music changes only when the count crosses zero. Going from 0 to 2 starts combat
            // music, 2 to 3 does nothing, and 3 to 0 returns to roaming unless the game is paused.
            // The clamp runs after the comparison, so a negative value is stored as 0 without
            // calling ChangeMusicMood.
            int previous = m_SpottedByEnemies;
            int newOne = value;
            if ((previous == 0) && (newOne > 0))
                ChangeMusicMood(true);
            else if ((previous > 0) && (newOne == 0) && !m_IsGamePaused)
                ChangeMusicMood(false);

            m_SpottedByEnemies = newOne;
            // clam the value betwen 0 + int max
            m_SpottedByEnemies = Mathf.Clamp(m_SpottedByEnemies, 0, int.MaxValue);
            Debug.Log("Spotted by " + m_SpottedByEnemies + " enemies");
        }

    }


    public bool IsTournament
    {
        get { return m_IsTournament; }
    }

	public bool IsGameStarted
	{
		get { return m_IsGameStarted; }
	}

	public bool IsGamePaused
	{
		get { return m_IsGamePaused; }
		set 
		{ 
			m_IsGamePaused = value;
		}
	}

	public HudWindow Hud
	{ 
		get
		{
			// Looked up from WindowsManager on first use and then cached. If the lookup returns
			// null, it is tried again on the next access.
			if(oHud != null)
				return oHud;

			else
			{
				oHud = Singleton<WindowsManager>.Instance.GetWindow(WindowID.ID.Hud) as HudWindow;
				return oHud;
			}
		}
	}

	public override void Awake()
	{
		m_DontDestroyOnLoad = false;
		base.Awake();
		// The tournament flag comes from the level info of ProgressionManager's current level. It
		// is read here so that Start and ChangeMusicMood already see it.
		m_IsTournament = Singleton<LevelInfoManager>.Instance.m_LevelInfo[Singleton<ProgressionManager>.Instance.m_CurrentLevel].m_JoustingRoom;
	}

	// Use this for initialization
	void Start () 
	{
		m_IsGameStarted = true;
       

        // Tournaments play only their own music. Other levels add the 2D ambiance and start on the
        // roaming track.
        if (m_IsTournament)
            Singleton<FabricManager>.Instance.PlayMusic(FabricManagerID.SoundEvent.mus_pmk_tournament);
        else
        {
            Singleton<FabricManager>.Instance.PlaySFX_2D(FabricManagerID.SoundEvent.mi_pmk_ambiance);
            Singleton<FabricManager>.Instance.PlayMusic(FabricManagerID.SoundEvent.mus_pmk_roam);
        }
           
        
        IntroScreen();



	}
	
    // change music dynamic (combat or roaming)
    public void ChangeMusicMood(bool i_IsSpotted)
    {
        if (!m_IsTournament)
        {
            if (i_IsSpotted)
            {


                // Spots less than 2 seconds apart are ignored: a spot at 10.0 s after one at 8.5 s
                // (1.5 s apart) changes nothing. The roam track's playback time is saved first, so
                // the return to roaming can resume from the same point.
                if ((Time.timeSinceLevelLoad - m_LastTimeSpot) >  2.0f)
                {
                    m_LastTimeSpot = Time.timeSinceLevelLoad;
                    oMusicTime = Singleton<FabricManager>.Instance.GetAudioComponent(FabricManagerID.SoundEvent.mus_pmk_roam).AudioSource.time;
                    Singleton<FabricManager>.Instance.PlaySFX_2D(FabricManagerID.SoundEvent.stng_pmk_spoted);
                    Singleton<FabricManager>.Instance.PlayMusic(FabricManagerID.SoundEvent.mus_pmk_battle);
                    m_CombatMusic = true;

                }

            }
            else
            {
				if(m_CombatMusic)
				{
					Singleton<FabricManager>.Instance.PlaySFX_2D(FabricManagerID.SoundEvent.stng_pmk_roam);
					Singleton<FabricManager>.Instance.PlayMusic(FabricManagerID.SoundEvent.mus_pmk_roam);
					// The seek comes after PlayMusic and restores the roam position saved when
					// combat began.
					Singleton<FabricManager>.Instance.GetAudioComponent(FabricManagerID.SoundEvent.mus_pmk_roam).AudioSource.time = oMusicTime;
					m_CombatMusic = false;
				}
            }
        }
    }

	public void doEndGame(bool bWin)
	{

        m_IsGameStarted = false;
        m_win = bWin;
		// Input is switched off so the player cannot act once the result popup is pushed.
		Singleton<InputManager>.Instance.DetectionEnable = false;
		
		// Open the Reward Window
		Singleton<WindowsManager>.Instance.PushWindow(WindowID.ID.ResultPopup, 0, null, "Popups");

	}

	private void IntroScreen()
	{
		// Show HudWindow
		// push some HUD stuff
		Singleton<WindowsManager>.Instance.PushWindow(WindowID.ID.Hud, 0, WindowStateChange);
		
		// Fade Out Overlay
		BackgroundWindow backgroundWindow = Singleton<WindowsManager>.Instance.GetWindow (WindowID.ID.MainBackground) as BackgroundWindow;
		if(backgroundWindow != null) backgroundWindow.FadeOut ();
	}


	public void OutroScreen(WindowID.ID _NextScreen)
	{
		Debug.Log("OutroScreen");
		// Fade In EndOverlay
		HudWindow hudWindow = Singleton<WindowsManager>.Instance.GetWindow (WindowID.ID.Hud) as HudWindow;
		hudWindow.OnFadeOutComplete();
		
		BackgroundWindow backgroundWindow = Singleton<WindowsManager>.Instance.GetWindow (WindowID.ID.MainBackground) as BackgroundWindow;
		if(backgroundWindow != null) backgroundWindow.FadeIn (_NextScreen);
	}

	void WindowStateChange (WindowsManager.WindowEvent _event, WindowID.ID _ID, int m_Int, GameObject _gameObject)
	{
		Debug.Log("_event : "+_event+ " / _ID : "+_ID + " /// m_Int : "+m_Int+" / _gameObject"+_gameObject);
		switch (_event)
		{ 
		case WindowsManager.WindowEvent.WindowOnFocus:
			// On regaining focus, time runs at normal speed again, input is re-enabled and the
			// paused flag is cleared.
			Time.timeScale = 1.0f;
			if (Singleton<InputManager>.Instance)
				Singleton<InputManager>.Instance.DetectionEnable = true;
			if (Singleton<GameplayManager>.Instance)
				Singleton<GameplayManager>.Instance.IsGamePaused = false;
			break;
		case WindowsManager.WindowEvent.WindowLostFocus:
			// In the case the player click on the result pop up, continue the game
			ResultPopup resultPopup = Singleton<WindowsManager>.Instance.GetWindow (WindowID.ID.ResultPopup) as ResultPopup;
			// While the result popup exists, losing focus does not pause, so the game keeps
			// running behind it. Otherwise timeScale 0 freezes time-based updates and input is
			// disabled.
			if (resultPopup == null)
			{
				Time.timeScale = 0.0f;
				if (Singleton<GameplayManager>.Instance)
					Singleton<GameplayManager>.Instance.IsGamePaused = true;
				if (Singleton<InputManager>.Instance)
					Singleton<InputManager>.Instance.DetectionEnable = false;
			}
			break;
		}
	}
}
