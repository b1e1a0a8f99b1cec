using UnityEngine;

namespace Calnevan.Utils
{
    /// <summary>
    /// Debug logging for the game's own code.
    /// </summary>
    public class DebugUtils
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }
    }
}
