/*
 * Declares small mode enums across four namespaces: result kinds, racing road types and answer
 * sides, story page side and direction, and tracing game phases.
 */
namespace Lv5_NhayBaoBo
{
    public enum TYPE_RESULT
    {
        NORMAL,
        FALL,
    }
}

namespace RacingGame
{
    public enum RoadTypes
    {
        STRAIGHT,
        RAINBOW,
        DIRTY,
        FORK,
        HOME,
    }

    public enum eAnswerPos
    {
        E_ANSWER_LEFT,
        E_ANSWER_RIGHT,
    }
}

namespace StoryGame
{
    public enum ePageStage
    {
        ePage_front,
        ePage_back,
    }

    public enum ePageTransition
    {
        ePage_Next,
        ePage_Previous,
    }
}

namespace TracingGame
{
    public enum GameStatus
    {
        INTRO,
        PLAYING,
        ENDING,
    }
}
