namespace Calnevan.HitTower.Data
{
    /// <summary>
    /// Block colours, in the order of the colour buttons.
    /// </summary>
    public enum BlockColor
    {
        RED,
        BLUE,
        YELLOW,
        GREEN,
        ORANGE,
        PURPLE
    }
}
