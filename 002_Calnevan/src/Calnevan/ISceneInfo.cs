using System.Collections.Generic;

namespace Calnevan
{
    /// <summary>
    /// Describes the scenes of a game for the ApplicationDirector: every scene by ID, and the one
    /// that start-up loads.
    /// </summary>
    public interface ISceneInfo
    {
        Dictionary<int, Core.GameScene> GetSceneList();

        int FirstSceneID { get; }
    }
}
