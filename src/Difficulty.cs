/*
 * Difficulty choices that ScoreService maps to the fish count needed to finish.
 */
namespace GGJ2019
{
    public enum Difficulty
    {
        Easy,
        Normal,
        Hard
    }
}
