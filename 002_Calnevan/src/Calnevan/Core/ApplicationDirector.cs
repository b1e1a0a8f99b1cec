using System.Collections.Generic;
using Calnevan.Sound;
using Calnevan.Utils;

namespace Calnevan.Core
{
    public class ApplicationDirector
    {
        private static ApplicationDirector s_Instance;
        private Dictionary<int, GameScene> m_GameSceneList;
        /// <summary>
        /// -1 matches no scene ID, so the constructor's first SetScene call always passes the
        /// change check and loads the first scene.
        /// </summary>
        private int m_CurrentScene = -1;
        private int m_PreviousScene;
        private ISceneInfo m_SceneInfo;
        private SceneDirector m_CurrentSceneDirector;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sceneInfo"></param>
        public ApplicationDirector(ISceneInfo sceneInfo)
        {
            // Keeps the screen on for the whole session, because the game has no touch-free idle
            // period in which dimming would be wanted.
            UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;

            m_SceneInfo = sceneInfo;
            m_GameSceneList = m_SceneInfo.GetSceneList();

            // Loads the first scene from inside the constructor, so building the director also
            // starts the first level load.
            SetScene(m_SceneInfo.FirstSceneID);
        }

        /// <summary>
        /// Singleton method for getting Application Director Instance
        /// </summary>
        /// <param name="sceneInfo">Scene info</param>
        /// <returns></returns>
        public static ApplicationDirector GetInstance(ISceneInfo sceneInfo)
        {
            // Only the first caller's sceneInfo is used; later calls return the existing director
            // and ignore their argument.
            if (s_Instance == null)
            {
                s_Instance = new ApplicationDirector(sceneInfo);
            }

            return s_Instance;
        }

        /// <summary>
        /// Set to current scene
        /// </summary>
        /// <param name="sceneID">Scene ID of target scene</param>
        public void SetScene(int sceneID)
        {
            // Asking for the scene that is already current does nothing, so the same level is
            // never reloaded through this path.
            if (m_CurrentScene != sceneID)
            {
                m_PreviousScene = m_CurrentScene;
                m_CurrentScene = sceneID;

                LoadCurrentScene();
            }
        }

        public void PrevScene()
        {
            // Does nothing when the previous scene is the first scene, so going back never returns
            // to the first scene, or when there is no previous scene yet (-1).
            if (m_PreviousScene != m_SceneInfo.FirstSceneID && m_PreviousScene != -1)
            {
                SetScene(m_PreviousScene);
            }
        }

        /// <summary>
        /// Load current scene
        /// </summary>
        private void LoadCurrentScene()
        {
            GameScene gameScene;
            // An ID missing from the scene list is ignored without an error, but the current and
            // previous IDs were already changed by SetScene.
            if (m_GameSceneList.TryGetValue(m_CurrentScene, out gameScene))
            {
                string sceneName = gameScene.GetSceneName();
                DebugUtils.Log("LoadCurrentScene = " + sceneName);

                UnityEngine.Application.LoadLevel(sceneName);

                // The search runs right after the load request, so it may find a SceneDirector in
                // the scene that is being replaced.
                m_CurrentSceneDirector = UnityEngine.Object.FindObjectOfType(typeof(SceneDirector)) as SceneDirector;
                if (m_CurrentSceneDirector == null)
                {
                    FatalError("Missing Scene Director Game Object");
                }
            }
        }

        /// <summary>
        /// Error handling
        /// </summary>
        /// <param name="msg">Error message</param>
        private void FatalError(string msg)
        {
            // Only logs the message; execution goes on with a null current scene director.
            DebugUtils.Log("Fatal Error : " + msg);
        }
    }
}
