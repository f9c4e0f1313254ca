/*
 * Difficulty levels stored as letter character codes, three per tier: easy, normal, hard.
 */
namespace floor
{
    public enum Difficulty
    {
        Easy1 = 'a',
        Easy2 = 'b',
        Easy3 = 'c',
        Normal1 = 'e',
        Normal2 = 'f',
        Normal3 = 'g',
        Hard1 = 'i',
        Hard2 = 'j',
        Hard3 = 'k'
    };
}
