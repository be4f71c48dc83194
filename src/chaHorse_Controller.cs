/// <summary>
/// chaHorse_Controller.
/// </summary>
public class chaHorse_Controller
{
    #region Enums

    /// <summary>
    /// Base_Layer.
    /// </summary>
    public enum Base_Layer
    {
        Idle            = 1432961145,
        Movement        = -409901381,
        Menu_Idle       = -887051475,
        Brake           = 1387224333,
        Menu_IN         = -1568465282,
        Menu_OUT        = -1533013395,
    }

    /// <summary>
    /// LayerIndex.
    /// </summary>
    public enum LayerIndex
    {
        Base_Layer      = 0,
    }

    #endregion

}//end of class chaHorse_Controller
