/// <summary>
/// Scene.
/// </summary>
public class SceneID
{
    #region Enums

    /// <summary>
    /// Every member has an explicit number, so reordering members keeps each value, and None (0) is
    /// the default of an unset field.
    /// </summary>
    public enum ID
    {
        None                    = 0,
        ApplicationLauncher     = 1,
        Gameplay                = 2,
        Navigation              = 3,
        TestAchievementManager  = 4,
        TestFabricManager       = 5,
        TestLocalizationManager = 6,
        TestPoolManager         = 7,
        TestSaveGameManager     = 8,
        TestWindowManager       = 9,
        UIWindows               = 10,
        WindowTest              = 11,

        /// <summary>
        /// These continue the numbering at 12 to 14 with no gap.
        /// </summary>
        TestMecanim             = 12,
        LightProbeSetup         = 13,
        LightmapBake            = 14,
    }

    #endregion
}//end of class SceneID
