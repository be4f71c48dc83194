/// <summary>
/// Senario3DAnim: the states of the enemy knight and his horse (Base Layer).
/// </summary>
public enum Senario3DAnim
{
    NPC_Horse_Attack_Ready_02       = -1461603806,
    NPC_Horse_Attack_Charge         = -507902545,
    NPC_Horse_Attack_Charge_Execute = -886649660,
    NPC_Horse_Attack_Stun           = -1939800731,
    NPC_Horse_Die                   = 1998093301,
    Horse_Run                       = -729307429,
    Horse_Shout                     = -2024724446,
}
