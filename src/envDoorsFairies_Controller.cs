/// <summary>
/// envDoorsFairies_Controller.
/// </summary>
public class envDoorsFairies_Controller
{
    #region Enums

    /// <summary>
    /// Base_Layer.
    /// </summary>
    public enum Base_Layer
    {
        envDoorsFairiesON       = 1129075817,
    }

    /// <summary>
    /// LayerIndex.
    /// </summary>
    public enum LayerIndex
    {
        Base_Layer      = 0,
    }

    #endregion

}//end of class envDoorsFairies_Controller
