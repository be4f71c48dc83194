/// <summary>
/// chaKnight_Controller.
/// </summary>
public class chaKnight_Controller
{
    #region Enums

    /// <summary>
    /// Base_Layer.
    /// </summary>
    public enum Base_Layer
    {
        /// <summary>
        /// The values are fixed, non-sequential and partly negative, so members have no meaningful
        /// order.
        /// </summary>
        movement        = 518456557,
        Success         = 1332463018,
        Fail            = 258661925,
        /// <summary>
        /// Idle, Hurt, Death, Attack, Brake and Menu_Idle carry the same values as their namesakes
        /// in chaHorse_Controller or chaTroll_Controller, so one comparison holds across these
        /// classes.
        /// </summary>
        Idle            = 1432961145,
        Hurt            = 1321267574,
        Block_Loop      = -1082437560,
        Attack          = 1130333774,
        Joust_Loop      = -318493414,
        Joust_IN01      = -542260894,
        Death           = -1546996312,
        Brake           = 1387224333,
        Menu_Idle       = -887051475,
        Menu_Sword      = -1292862577,
        Menu_Shield     = -217889676,
        Menu_Idle_OUT   = 2086784017,
    }

    /// <summary>
    /// LayerIndex.
    /// </summary>
    public enum LayerIndex
    {
        Base_Layer      = 0,
    }

    #endregion

}//end of class chaKnight_Controller
