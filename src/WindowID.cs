/// <summary>
/// Window.
/// </summary>
public class WindowID
{
    #region Enums

    /// <summary>
    /// Each member has a fixed number, so adding one elsewhere does not shift the others; HelpPopup
    /// treats None as no follow-up window.
    /// </summary>
    public enum ID
    {
        None                    = 0,
        HelpPopup               = 1,
        OneButtonPopup          = 2,
        OptionPopup             = 3,
        PausePopup              = 4,
        TwoButtonPopup          = 5,
        Credits                 = 6,
        Hud                     = 7,
        LevelSelector           = 8,
        MainBackground          = 9,
        MainMenu                = 10,
        Splash_Galdavo         = 11,
        WorldMap                = 12,
        FabricTest              = 13,
        LocalizationTest        = 14,
        MessagePopup            = 15,
        PoolManagerTest         = 16,
        Splash_Client           = 17,
        WindowsTestBackground   = 18,
        WindowsTestMenu1        = 19,
        WindowsTestMenu2        = 20,
        WindowsTestMenu3        = 21,
        WindowsTestPopup        = 22,
        /// <summary>
        /// 23 is skipped, so a table sized by the highest value has an empty slot there.
        /// </summary>
        FacebookWindow          = 24,
        ResultPopup             = 25,
        RestartLevel            = 26,
        EquipScreen             = 27,
        /// <summary>
        /// TutorialManager pushes this id on the "Popups" layer and casts the returned window to
        /// TutorialPopup.
        /// </summary>
        TutorialPopup           = 28,


    }

    #endregion
}//end of class WindowID
