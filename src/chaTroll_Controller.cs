/// <summary>
/// chaTroll_Controller.
/// </summary>
public class chaTroll_Controller
{
    #region Enums

    /// <summary>
    /// Base_Layer.
    /// </summary>
    public enum Base_Layer
    {
        Idle            = 1432961145,
        Walk            = 81563449,
        Run             = -827840423,
        Hurt            = 1321267574,
        Death           = -1546996312,
        Attack          = 1130333774,
        HurtCharged     = -1255603143,
    }

    /// <summary>
    /// LayerIndex.
    /// </summary>
    public enum LayerIndex
    {
        Base_Layer      = 0,
    }

    #endregion

}//end of class chaTroll_Controller
