/*
 * Defines the enums a mini-game framework uses to describe animation component kinds, when each
 * component runs and finishes, game states, rule, scoring and guiding types, drag actions,
 * particles and transform types. Members take implicit values from 0, except the last entry of
 * eGuildingRuleType.
 */
namespace MiniGameFrameWork
{
    public enum AnimComponentType
    {
        Anim_Transform_Type,
        Anim_Animator_Type,
        Anim_SpriteChange_Type,
        Anim_TextChange_Type,
        Anim_VFX_Type,
        Anim_SoundPlay_Type,
        Anim_Type_Visible,
        GameLogic_Type,
        Anim_DelayTime_type,
        Game_SpawnObj_Type,
        Anim_User_Drag,
        Process_Type,
        Look_At_Type,
        Move_To_Type,
        SFX,
        IMG,
        DRAG,
        DISABLE_INPUT,
        ISPEAK_TYPE,
        DRAW_LINE,
    }

    /// <summary>
    /// State_Init is 0, so an unset GameState field starts at State_Init rather than State_None.
    /// </summary>
    public enum GameState
    {
        State_Init,
        State_Idle,
        State_Intro,
        State_GamePlay,
        State_Result,
        State_Quit,
        State_None,
    }

    public enum eAnimTransformLoopType
    {
        eLOOP_RESTART,
        eLOOP_YOLO,
    }

    public enum eComponentRunType
    {
        AUTO_RUN,
        USER_CLICK,
        RUN_FOLLOW_PREVIOUS,
        GAME_STATE_INTRO,
        GAME_STATE_GAMEPLAY,
        GAME_STATE_RESULT,
        GAMEPLAY_RECIEVE_ANSWER,
        GAMEPLAY_SHOW_QUESTION,
        GAME_TURN,
        USER_DRAG_ACTION,
    }

    public enum eDirection
    {
        DIRECTION_NEXT,
        DIRECTION_PREVIOUS,
    }

    public enum eDragAction
    {
        DRAG_BEGIN,
        DRAG_END,
    }

    public enum eFinishCondition
    {
        CONDITION_AUTO_FINISH,
        CONDITION_USER_CLICK,
        CONDITION_GAME_STATE_RESULT,
    }

    public enum eGameRuleType
    {
        GAME_RULE_FIND_OBJECT,
        GAME_RULE_DRAG,
        GAME_RULE_CHOOSE_CORRECT_OBJ,
        GAME_RULE_PAIRING,
        GAME_RULE_NONE,
        GAME_RULE_EXTRA_ISPEAK,
    }

    /// <summary>
    /// Shares two member names with eGameRuleType but not all of their values.
    /// GAME_RULE_CHOOSE_CORRECT_OBJ is 2 in both, while GAME_RULE_NONE is 4 there and 3 here, so
    /// map between the two enums by name, not by integer cast.
    /// </summary>
    public enum eGameScoreType
    {
        GAME_SCORE_FIND_OBJECT,
        GAME_SCORE_DRAG,
        GAME_RULE_CHOOSE_CORRECT_OBJ,
        GAME_RULE_NONE,
        GAME_SCORE_EXTRA_ISPEAK,
    }

    public enum eGuildingRuleType
    {
        GULDING_TRUEFAIL_DRAG,
        GULDING_TRUEFAIL_TAP,
        GULDING_OTHER_DRAG,
        GULDING_OTHER_TAP,
        GULDING_PAIRING_TAG,
        GULDING_MULTIPLEDRAG,
        GUIDING_DRAG_DRAWING,
        /// <summary>
        /// The seven entries above take 0 to 6 and this one is fixed at 10, so 7 to 9 match no
        /// member.
        /// </summary>
        GAME_RULE_NONE = 10,
    }

    public enum eIsISpeakK
    {
        IS_SPEAK,
        NONE,
    }

    public enum eParticleID
    {
        PARTICLE_FIREWORK_LEFT_RIGHT,
        PARTICLE_FIREWORK_CENTER,
        PARTICLE_FIREWORK_BOTTOM_TOP,
    }

    public enum eTrasformType
    {
        eTRANS_TRANSLATION,
        eTRANS_ROTATION,
        eTRANS_SCALE,
        eTRANS_JUMMP_TO,
    }
}
