/*
 * Pause window that silences sound effects and filters the music while open. Awake sets the two
 * toggle icons from the FabricManager mute flags. Resume and quit both switch to the FadeOut
 * state, and OnFadeOutComplete then removes the popup, brings the Hud forward and restores sfx
 * volume to 1. Quit also starts the outro to the level selector, stops sfx and logs a quit event.
 * Help opens a one-button popup whose callback opens the help popup.
 */
using UnityEngine;

public class PausePopup : Window 
{
    public UISprite oMusicSprite;
    public UISprite oSFXSprite;

    protected override void Awake()
    {
        base.Awake();

        InitSoundSprites();

        // MUTE SFX
        Singleton<FabricManager>.Instance.AjustVolumeByType( FabricManager.SoundType.sfx, 0f, false );
        // Both the resume and quit paths turn the filter off again before fading out.
        Singleton<FabricManager>.Instance.EnableMusicLowPassFilter( true );
    }

    // CLICK EVENT
    public void OnClick_Resume()
    {
        Singleton<FabricManager>.Instance.EnableMusicLowPassFilter( false );

        m_SM.SetState( (int)StateManager.StateWindow.FadeOut );        
    }

    public void OnClick_Quit()
    {
        DoQuit();
    }

    private void DoQuit()
    {
        Singleton<FabricManager>.Instance.EnableMusicLowPassFilter( false );

        m_SM.SetState( (int)StateManager.StateWindow.FadeOut );   
        Singleton<GameplayManager>.Instance.OutroScreen( WindowID.ID.LevelSelector );
        // FADEOUT SFX
        Singleton<FabricManager>.Instance.StopSoundType( FabricManager.SoundType.sfx );

        // FLURRY EVENT
        Singleton<FlurryManager>.Instance.LogEvent( Singleton<FlurryManager>.Instance.s_LEVEL_QUIT + (Singleton<ProgressionManager>.Instance.m_CurrentLevel + 1).ToString() );
    }

    private void DoNotQuit()
    {
        Singleton<WindowsManager>.Instance.PushToFront( WindowID.ID.PausePopup, GetDisplayIndex() );
    }

    public void OnClick_Help()
    {
        // The popup goes on this window's display index, and it is fetched by the returned id so
        // its text and callback can be set.
        uint id = Singleton<WindowsManager>.Instance.PushWindow( WindowID.ID.OneButtonPopup, 0, null, "Popups", GetDisplayIndex() );
        OneButtonPopup w = Singleton<WindowsManager>.Instance.GetWindow(id, GetDisplayIndex() ) as OneButtonPopup;
        w.SetInfoPopup( "HELP", "voulez-vous vraiment allez vers l'aide? Sinon ben t screwd tas juste 1 bouton", "Help" );
        // Confirming pushes the help popup on top instead of closing this pause window.
        w.callbackEnd = DoHelp;
    }

    private void DoHelp()
    {
        Debug.Log("DoHelp");
        Singleton<WindowsManager>.Instance.PushWindow(WindowID.ID.HelpPopup, 0, null, "Popups", GetDisplayIndex());
    }

    // FAST CHANGE SCREEN MANAGER
    public void OnFadeInComplete()
    {
        m_SM.SetState( (int)StateManager.StateWindow.Idle );
    }

    public void OnFadeOutComplete()
    {
        Singleton<WindowsManager>.Instance.RemoveWindow( WindowID.ID.PausePopup, GetDisplayIndex() );

        Singleton<WindowsManager>.Instance.PushToFront( WindowID.ID.Hud, GetDisplayIndex() );

        // UNMUTE SFX
        Singleton<FabricManager>.Instance.AjustVolumeByType( FabricManager.SoundType.sfx, 1f, false );
    }

    // SOUND OPTIONS
    public void OnSFXChange()
    {
        // Toggles from the current sfx mute flag and gives sfx_in the same state, so both types
        // mute together and the icon follows.
        if(Singleton<FabricManager>.Instance.m_TypeMute[(int)FabricManager.SoundType.sfx] == true)
        {
            Singleton<FabricManager>.Instance.MuteByType( FabricManager.SoundType.sfx, false );
            Singleton<FabricManager>.Instance.MuteByType( FabricManager.SoundType.sfx_in, false );
            oSFXSprite.spriteName = "icoSound_ON";
        }
        else
        {
            Singleton<FabricManager>.Instance.MuteByType( FabricManager.SoundType.sfx, true );
            Singleton<FabricManager>.Instance.MuteByType( FabricManager.SoundType.sfx_in, true );
            oSFXSprite.spriteName = "icoSound_OFF";
        }
    }

    public void OnMusicChange()
    {
        if(Singleton<FabricManager>.Instance.m_TypeMute[(int)FabricManager.SoundType.music] == true)
        {
            Singleton<FabricManager>.Instance.MuteByType( FabricManager.SoundType.music, false );
            
            oMusicSprite.spriteName = "icoMusic_ON";
        }
        else
        {
            Singleton<FabricManager>.Instance.MuteByType( FabricManager.SoundType.music, true );
            
            oMusicSprite.spriteName = "icoMusic_OFF";
        }
    }

    /// <summary>
    /// An icon shows OFF when its type is muted, so the popup opens matching mute state set
    /// elsewhere.
    /// </summary>
    private void InitSoundSprites()
    {
        if(Singleton<FabricManager>.Instance.m_TypeMute[(int)FabricManager.SoundType.music] == true)
        {
            oMusicSprite.spriteName = "icoMusic_OFF";
        }
        else
        {
            oMusicSprite.spriteName = "icoMusic_ON";
        }
        if(Singleton<FabricManager>.Instance.m_TypeMute[(int)FabricManager.SoundType.sfx] == true)
        {
            oSFXSprite.spriteName = "icoSound_OFF";
        }
        else
        {
            oSFXSprite.spriteName = "icoSound_ON";
        }
    }
}
