namespace Calnevan.HitTower.Data
{
    /// <summary>
    /// Game difficulty. The game draws block colours from 0 to this value, so Easy has two colours
    /// and Ghost six.
    /// </summary>
    public enum Difficulty
    {
        EASY = 1,
        NORMAL,
        HARD,
        HELL,
        GHOST
    }
}
