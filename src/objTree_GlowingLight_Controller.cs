/// <summary>
/// objTree_GlowingLight_Controller.
/// </summary>
public class objTree_GlowingLight_Controller
{
    #region Enums

    /// <summary>
    /// Base_Layer.
    /// </summary>
    public enum Base_Layer
    {
        objTree_GlowingLight            = 1771934015,
        objTree_GlowingLight_Disabled   = -535905321,
    }

    /// <summary>
    /// LayerIndex.
    /// </summary>
    public enum LayerIndex
    {
        Base_Layer      = 0,
    }

    #endregion

}//end of class objTree_GlowingLight_Controller
