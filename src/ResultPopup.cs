/*
 * End-of-level popup for both a win and a loss, branching on GameplayManager.m_win. On a win,
 * Awake marks the current level reported and unlocks the next. Start then grants the level's
 * equipment, title and gold, fills the labels, saves and logs completion. On a loss it plays the
 * lose animation and sting and logs the failure. SetSoundTiming schedules sound cues and three
 * counters with Invoke, and Update runs each started counter from 0 to its total. Each button sets
 * FadeOut, plays an out animation, starts an outro and removes the popup one second later.
 */
using UnityEngine;

public class ResultPopup : Window 
{
	// LABEL
	public UILabel m_TitleLabelA;
	public UILabel m_TitleLabelB;
	public UILabel m_TitleLabelC;

	public UILabel m_EquipLabel;
	public UILabel m_FoundLabel;
	public UILabel m_EnemyLabel;
    public UILabel m_CoinFound;

    public UILabel m_CoinTotal;

    // ANIM    
    public Animation oAnim;

	/// <summary>
	/// These are the totals the counters reach: the level's mTotalEnemy, the reward gold, and
	/// mCoinThisLevel after the reward is added.
	/// </summary>
	private int m_EnemyTally;					// Total
	private int m_GoldRewardTally;			// Total
    private int m_GoldLevelTally;            // Total

	/// <summary>
	/// These hold each counter's progress from 0 to 1. The label shows the total times this
	/// fraction, truncated to int.
	/// </summary>
	private float m_EnemyPercent;
	private float m_GoldRewardPercent;
    private float m_GoldLevelPercent;

	/// <summary>
	/// The Invoke-scheduled *_In methods set these flags, and Update clears each one once its
	/// counter reaches 1.
	/// </summary>
	private bool m_EnemyTallyStart;
	private bool m_GoldRewardStart;
    private bool m_GoldLevelStart;

	/// <summary>
	/// Seconds each counter takes to go from 0 to its total.
	/// </summary>
	private float mTallyTimer = 2f;

	protected override void Awake ()
	{
		base.Awake ();

		// ACTIVATE NEXT LEVEL
		ProgressionManager.LevelInfo oCurrent = Singleton<ProgressionManager>.Instance.GetLevelInfo(Singleton<ProgressionManager>.Instance.m_CurrentLevel);
		ProgressionManager.LevelInfo oNext = Singleton<ProgressionManager>.Instance.GetLevelInfo(Singleton<ProgressionManager>.Instance.m_CurrentLevel + 1);

        // On a win the current level is flagged reported and the next level unlocked. A loss only
        // plays the lose intro animation.
        if(Singleton<GameplayManager>.Instance.m_win == true)
        {
            oCurrent.m_Reported = true;
            oNext.m_Lock = false;
        }
        else
        {
            oAnim.Play( "ResultPopupLoseIN" );
        }

        // MUTE SFX
        Singleton<FabricManager>.Instance.StopSoundType( FabricManager.SoundType.sfx );

        // Scheduling is done in Awake, so every Invoke delay counts from the popup's creation.
        SetSoundTiming();
	}

	protected override void Start()
	{
		base.Start();

        // Rewards are granted only on a win. Each equipment enum value indexes the matching
        // SaveGameInfo array, and None skips it. Unlocking only ever sets the flag to true.
        if(Singleton<GameplayManager>.Instance.m_win == true)
        {
            // TAKE EQUIPMENT TO UNLOCK
            if(Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Armor != ProgressionManager.ProgressionSaveInfo.Armor.None)
            {
                int iArmor = (int)Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Armor;
                if(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Armor[iArmor].m_Unlock == false)
                {
                    Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Armor[iArmor].m_Unlock = true;
                }
            }

            if(Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Helmet != ProgressionManager.ProgressionSaveInfo.Helmet.None)
            {
                int iShield = (int)Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Helmet;
                if(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Helmet[iShield].m_Unlock == false)
                {
                    Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Helmet[iShield].m_Unlock = true;
                }
            }

            if(Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Sword != ProgressionManager.ProgressionSaveInfo.Sword.None)
            {
                int iSword = (int)Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Sword;
                if(Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Sword[iSword].m_Unlock == false)
                {
                    Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Sword[iSword].m_Unlock = true;
                }
            }

            if(Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Title != ProgressionManager.ProgressionSaveInfo.Title.None)
            {
                // The title is stored as its int enum value and replaces any earlier title.
                Singleton<ProgressionManager>.Instance.SaveGameInfo.m_Title = (int)Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Title;
            }

            // TAKE GOLD REWARD
            Singleton<EquipmentManager>.Instance.Gold += Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Gold;
            
		    // ENEMY TALLY
		    m_EnemyTally = Singleton<LevelBuilder>.Instance.mTotalEnemy;
		    // Each counter label starts at "0" and stays there until its scheduled start sets the
		    // flag that Update checks.
		    m_EnemyLabel.text = "0";

		    // GOLD TALLY
		    m_GoldRewardTally = Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Gold;
		    m_FoundLabel.text = "0";

            // GOLD THIS LEVEL TALLY
            Singleton<LevelBuilder>.Instance.mCoinThisLevel += Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Gold;
            // The reward is added to mCoinThisLevel first. With 30 already counted and a 50
            // reward, this counter runs to 80.
            m_GoldLevelTally = Singleton<LevelBuilder>.Instance.mCoinThisLevel;
            m_CoinFound.text = "0";

		    // EQUIPMENT
		    if(Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Armor != ProgressionManager.ProgressionSaveInfo.Armor.None)
		    {
			    int iArmor = (int)Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Armor;
			    // Only one equipment name is shown, checked in the order armor, helmet, then
			    // sword. Keys use the 1-based index, so enum value 0 gives suffix 1. The helmet
			    // reward reads the shield key.
			    m_EquipLabel.text = Singleton<LocalizationManager>.Instance.GetString( "result_popup_armor_" + (iArmor + 1) );
		    }
		    else if(Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Helmet != ProgressionManager.ProgressionSaveInfo.Helmet.None)
		    {
			    int iShield = (int)Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Helmet;
			    m_EquipLabel.text = Singleton<LocalizationManager>.Instance.GetString( "result_popup_shield_" + (iShield + 1) );
		    }
		    else if(Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Sword != ProgressionManager.ProgressionSaveInfo.Sword.None)
		    {
			    int iSword = (int)Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Sword;
			    m_EquipLabel.text = Singleton<LocalizationManager>.Instance.GetString( "result_popup_sword_" + (iSword + 1) );
		    }
		    else // NO EQUIPEMENT GIVE
		    {
			    m_EquipLabel.text = " ";
		    }

		    // BOSS TITLE
		    string sTitle = Singleton<LocalizationManager>.Instance.GetString( "result_popup_title_" + Singleton<LevelBuilder>.Instance.Info.m_Reward.m_Title.ToString() );

		    // The title key uses the enum's name through ToString, unlike the numeric equipment
		    // keys. It is built even when the reward title is None.
		    m_TitleLabelA.text = sTitle;
		    m_TitleLabelB.text = sTitle;
		    m_TitleLabelC.text = sTitle;

		    // SAVE GAME
		    Singleton<SaveGameManager>.Instance.SaveAllSaveGame();

		    // PLAY WIN STING
		    Singleton<FabricManager>.Instance.PlayStinger( FabricManagerID.SoundEvent.stng_pmk_level, FabricManagerID.SoundEvent.NONE );
          
            // SET GOLD
            m_CoinTotal.text = Singleton<EquipmentManager>.Instance.Gold.ToString();
            // This is called directly in both branches, which plays the success sound and puts the
            // window into Idle. The gold label is set just before, so it already includes the
            // reward.
            OnFadeInComplete();

		    // FLURRY EVENT
		    Singleton<FlurryManager>.Instance.LogEvent(Singleton<FlurryManager>.Instance.s_LEVEL_COMPLETE + (Singleton<ProgressionManager>.Instance.m_CurrentLevel + 1).ToString());
        }
        else
        {
            // PLAY LOSE STING
            Singleton<FabricManager>.Instance.PlayStinger( FabricManagerID.SoundEvent.stng_pmk_death, FabricManagerID.SoundEvent.NONE  );

            // SET GOLD
            m_CoinTotal.text = Singleton<EquipmentManager>.Instance.Gold.ToString();
            OnFadeInComplete();

            // FLURRY EVENT
            Singleton<FlurryManager>.Instance.LogEvent(Singleton<FlurryManager>.Instance.s_LEVEL_FAILED + (Singleton<ProgressionManager>.Instance.m_CurrentLevel + 1).ToString());
        }
	}

    // CLICK EVENT
    public void OnClick_Equip()
    {
        Debug.Log("OnClick_Equip");

        // OnFadeOutComplete is scheduled one second later rather than tied to the animation's end.
        // The tally sound is stopped in case a counter is still running.
        m_SM.SetState( (int)StateManager.StateWindow.FadeOut );

        if(Singleton<GameplayManager>.Instance.m_win == true)
        {
            oAnim.Play( "ResultPopupWinOUT" );
        }
        else
        {
            oAnim.Play( "ResultPopupLoseOUT" );
        }

        Invoke( "OnFadeOutComplete", 1f );

        Singleton<GameplayManager>.Instance.OutroScreen( WindowID.ID.EquipScreen );

        // STOP REWARD COUNTING TALLY SFX
        Singleton<FabricManager>.Instance.StopSFX_2D(FabricManagerID.SoundEvent.UI_pmk_rs_tally);   
    }

    public void OnClick_Resume()
    {
        Debug.Log("OnClick_Resume");

        m_SM.SetState( (int)StateManager.StateWindow.FadeOut );

        if(Singleton<GameplayManager>.Instance.m_win == true)
        {
            oAnim.Play( "ResultPopupWinOUT" );
        }
        else
        {
            oAnim.Play( "ResultPopupLoseOUT" );
        }
        Invoke( "OnFadeOutComplete", 1f );

        Singleton<GameplayManager>.Instance.OutroScreen( WindowID.ID.LevelSelector );

        // STOP REWARD COUNTING TALLY SFX
        Singleton<FabricManager>.Instance.StopSFX_2D(FabricManagerID.SoundEvent.UI_pmk_rs_tally);   
    }

    public void OnClick_Next()
    {
        Debug.Log("OnClick_Next");

        m_SM.SetState( (int)StateManager.StateWindow.FadeOut );

        // bRoute becomes true only on a win at the last level, which sends the player to the level
        // selector instead of RestartLevel.
        bool bRoute = false;

        if(Singleton<GameplayManager>.Instance.m_win == true)
        {
            // With 10 levels, index 8 advances to 9, while index 9 routes out. On a loss the index
            // is unchanged, so RestartLevel replays the same level.
            if(Singleton<ProgressionManager>.Instance.m_CurrentLevel + 1 < Singleton<LevelInfoManager>.Instance.m_LevelInfo.Length)
            {
                ++Singleton<ProgressionManager>.Instance.m_CurrentLevel;
            }
            else
            {
                bRoute = true;
            }

            oAnim.Play( "ResultPopupWinOUT" );
        }
        else
        {
            oAnim.Play( "ResultPopupLoseOUT" );
        }

        if(bRoute == false)
        {
            Singleton<GameplayManager>.Instance.OutroScreen( WindowID.ID.RestartLevel );
        }
        else
        {
            Singleton<GameplayManager>.Instance.OutroScreen( WindowID.ID.LevelSelector );
        }

        Invoke( "OnFadeOutComplete", 1f );

        // STOP REWARD COUNTING TALLY SFX
        Singleton<FabricManager>.Instance.StopSFX_2D(FabricManagerID.SoundEvent.UI_pmk_rs_tally);   
    }

	// FAST CHANGE SCREEN MANAGER
	public void OnFadeInComplete()
	{
		Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_rs_succes );
		m_SM.SetState( (int)StateManager.StateWindow.Idle );
	}

    public void OnFadeOutComplete()
    {
        Singleton<WindowsManager>.Instance.RemoveWindow( WindowID.ID.ResultPopup, GetDisplayIndex() );
    }

	// UPDATE
	protected override void Update ()
	{
		base.Update ();

		// Each counter adds deltaTime / mTallyTimer per frame and clamps at 1 so the label ends on
		// the exact total. At 60 fps with 2 seconds, the fraction grows about 0.0083 a frame, and
		// at 0.5 of 37 enemies the label shows 18.
		if (m_EnemyTallyStart == true)
	   {
			m_EnemyPercent += Time.deltaTime / mTallyTimer;
			if(m_EnemyPercent >= 1f)
			{
				m_EnemyTallyStart = false;
				m_EnemyPercent = 1f;
			}
			m_EnemyLabel.text = ( (int)(m_EnemyPercent * m_EnemyTally) ).ToString();
		}

		if (m_GoldRewardStart == true)
		{
			m_GoldRewardPercent += Time.deltaTime / mTallyTimer;
			if(m_GoldRewardPercent >= 1f)
			{
				m_GoldRewardStart = false;

				// The counters overlap, starting at 1.75, 2 and 2.25 seconds and each lasting
				// about 2. This one starts last, so it ends last and stops the tally sound that
				// GoldLevelTally_In started.
				Singleton<FabricManager>.Instance.StopSFX_2D(FabricManagerID.SoundEvent.UI_pmk_rs_tally);

				m_GoldRewardPercent = 1f;
			}
			m_FoundLabel.text = ( (int)(m_GoldRewardPercent * m_GoldRewardTally) ).ToString();
		}

        if (m_GoldLevelStart == true)
        {
            m_GoldLevelPercent += Time.deltaTime / mTallyTimer;
            if(m_GoldLevelPercent >= 1f)
            {
                m_GoldLevelStart = false;
                m_GoldLevelPercent = 1f;
            }
            m_CoinFound.text = ( (int)(m_GoldLevelPercent * m_GoldLevelTally) ).ToString();
        }
	}

	// SOUND HANDLER
	private void SetSoundTiming()
	{
        // Delays in seconds from Awake on a win are: frames 1, title 1.25, coin counter and tally
        // sound 1.75, enemies 2, reward gold 2.25, buttons 3.5. A loss schedules only the button
        // sound, at 1.
        if(Singleton<GameplayManager>.Instance.m_win == true)
        {
		    Invoke( "TitleIn", 1.25f);
		    Invoke( "Box_In", 1f );
		    Invoke( "Btn_In", 3.5f );

            // TIME TALLY 2 SEC EN PARRALLELE
            Invoke( "GoldLevelTally_In", 1.75f );
		    Invoke( "EnemyTally_In", 2f );
		    Invoke( "GoldRewardTally_In", 2.25f );

        }
        else
        {
            Invoke( "Btn_In", 1f );
        }
	}

    private void TitleIn()
    {
        Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_rs_title );
    }

    private void SuccessIn()
    {
        Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_rs_succes );
    }

	private void Box_In()
	{
		Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_rs_frames );
	}

	private void Btn_In()
	{
		Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_rs_buttons );
	}

	private void EnemyTally_In()
	{
		m_EnemyTallyStart = true;
	}

	private void GoldRewardTally_In()
	{
		m_GoldRewardStart = true;
	}

    private void GoldLevelTally_In()
    {
        // This counter starts first, so it also starts the tally sound for all three counters.
        m_GoldLevelStart = true;
        Singleton<FabricManager>.Instance.PlaySFX_2D( FabricManagerID.SoundEvent.UI_pmk_rs_tally );
    }
}
