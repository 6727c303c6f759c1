/// <summary>
/// Ten constants with implicit values zero through nine, starting at REGITERED_LOGIN.
/// </summary>
public enum CONDITION_PUSH 
{
    REGITERED_LOGIN,
    LEARN_PART_1_LESSION_1,
    LEARN_PART_2_LESSION_1,
    LEARN_PART_3_LESSION_1,
    COMPLETE_PART_1,
    COMPLETE_PART_2,
    COMPLETE_PART_3,
    COMPLETE_LESSION_1,    
    REGISTER_VIP_MHBL,
    BECAME_VIP_MHBL,
}
