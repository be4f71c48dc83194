using UnityEngine;

/// <summary>
/// Each ID value is explicit and starts at 2, leaving 1 unassigned, so code converting stored
/// integers must not assume the values are contiguous.
/// </summary>
public class MissionTierID
{
    #region Enums

    public enum ID
    {
        NONE = 0,
        Tier_01 = 2,
        Tier_02 = 3,
        Tier_03 = 4,
    }

    #endregion
}//end of class MissionTierID

public class MissionTypeID
{
    #region Enums

    public enum ID
    {
        NONE = 0,
        Type_01 = 2,
        Type_02  = 3,
    }

    #endregion
}//end of class MissionTypeID
