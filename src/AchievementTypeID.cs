/// <summary>
/// Wraps the achievement type enum, whose values are NONE = 0, Type_01 = 2 and Type_02 = 3.
/// </summary>
public class AchievementTypeID
{
    public enum ID
    {
        NONE,
        Type_01   = 2,
        Type_02   = 3,
    };
}
