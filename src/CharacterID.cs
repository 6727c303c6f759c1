/// <summary>
/// Holds the nested TypeChar enum, which gives each character or object kind an integer code from 0
/// to 25.
/// </summary>
public class CharacterID   {

    public enum TypeChar
    {
        girl = 0,
        apple_1 = 1,
        apple_2 = 2,
        apple_3 = 3,
        ant = 4,
        boy = 5,
        alligator = 6,
        hippo = 7,
        monkey = 8,
        mother = 9,
        rabbit = 10,
        balloon = 11,
        alligator_1 = 12,
        alligator_2 = 13,
        alligator_3 = 14,
        a_1 = 15,
        a_2 = 16,
        banana_1 = 17,
        banana_2 = 18,
        /// <summary>
        /// ant_1, ant_2 and ant_3 all take the value of ant (4), so once stored as a number they
        /// cannot be told apart from ant or from each other.
        /// </summary>
        ant_1 = TypeChar.ant,
        ant_2 = TypeChar.ant,
        ant_3 = TypeChar.ant,
        owl = 19,
        word_a = 20,
        grandma = 21,
        character_a = 22,
        apple_house = 23,
        banana_house = 24,
        turtle = 25,

    }
}
