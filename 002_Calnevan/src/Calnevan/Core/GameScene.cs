namespace Calnevan.Core
{
    /// <summary>
    /// Pairs a numeric scene ID with the name of the scene file that ApplicationDirector loads for
    /// it.
    /// </summary>
    public class GameScene
    {
        private int m_SceneID;
        private string m_SceneName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sceneID">Scene ID</param>
        /// <param name="sceneName">Name of corresponding Scene file</param>
        public GameScene(int sceneID, string sceneName)
        {
            m_SceneID = sceneID;
            m_SceneName = sceneName;
        }

        public string GetSceneName()
        {
            return m_SceneName;
        }

        public int GetSceneID()
        {
            return m_SceneID;
        }
    }
}
