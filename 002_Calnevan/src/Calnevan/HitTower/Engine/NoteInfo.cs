namespace Calnevan.HitTower.Engine
{
    /// <summary>
    /// One note of a chord: semitones above C, and how many octaves it is shifted.
    /// </summary>
    public class NoteInfo
    {
        public float Pitch;

        public int NumberOfOctaveShifted;
    }
}
