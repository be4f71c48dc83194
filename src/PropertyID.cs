/// <summary>
/// PropertyID: the menu states of the horse and the knight (chaHorse_Controller, chaKnight_Controller).
/// </summary>
public class PropertyID
{
    #region Enums

    public enum ID
    {
        hash_AM_Horse_Menu_Idle                 = -887051475,   // chaHorse Menu_Idle
        hash_AM_Horse_Menu_Custo                = -1568465282,  // chaHorse Menu_IN
        hash_AM_Armature_MainMenu               = -887051475,   // chaKnight Menu_Idle
        hash_AM_Armature_MainMenu_Custo         = 2086784017,   // chaKnight Menu_Idle_OUT
        hash_AM_Armature_MainMenu_Custo_Shield  = -217889676,   // chaKnight Menu_Shield
        hash_AM_Armature_MainMenu_Custo_Sword   = -1292862577,  // chaKnight Menu_Sword
    }

    #endregion
}//end of class PropertyID
