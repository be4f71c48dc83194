/// <summary>
/// psAirCurrentTEST_Controller.
/// </summary>
public class psAirCurrentTEST_Controller
{
    #region Enums

    /// <summary>
    /// Base_Layer.
    /// </summary>
    public enum Base_Layer
    {
        MECpsAirCurrentIN       = -1598882841,
        MECpsAirCurrentOUT      = 762382440,
    }

    /// <summary>
    /// LayerIndex.
    /// </summary>
    public enum LayerIndex
    {
        Base_Layer      = 0,
    }

    #endregion

}//end of class psAirCurrentTEST_Controller
