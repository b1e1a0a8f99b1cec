/*
 * Owns the game's sub-scenes. It loads every prefab under Resources/Prefab/SubScenePrefabs, keyed
 * by sceneID, creates the menu scene first, and then switches scenes when a SubSceneObject raises
 * GoToScene. Requests are accepted only while m_SceneInTransit is false. They are queued, and
 * Update takes one per frame, setting the flag again before ExecuteSceneTransit runs. The flag is
 * cleared only when the entered scene raises EnableSceneTransit, so each switch waits until the
 * new scene reports that it is ready. A switch reuses a kept instance of the target scene when
 * there is one, animates both scenes with NGUI tweens or swaps them at once, and then hides or
 * destroys the outgoing scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Calnevan.HitTower.Data;
using Calnevan.Social.Ixdalor;
using Calnevan.Sound;

namespace Calnevan.HitTower.Engine
{
    public class SubSceneManager : MonoBehaviour
    {
        /// <summary>
        /// One queued switch request, holding the arguments passed to GoToScene.
        /// </summary>
        private struct ChangeSceneTask
        {
            public int m_ToSceneID;
            public int m_TransitMode;
            public bool m_DestroyCurrentScene;
        }

        /// <summary>
        /// Mode 1 moves the old scene out to the lower left and brings the new one in from the
        /// lower right; mode 2 mirrors that.
        /// </summary>
        public const int TRANSITION_NONE = 0;
        public const int TRANSITION_ROTATE_COUNTERCLOCKWISE = 1;
        public const int TRANSITION_ROTATE_CLOCKWISE = 2;

        /// <summary>
        /// Set in Awake to the instance that woke last; nothing in this class clears it.
        /// </summary>
        public static SubSceneManager s_Instance = null;

        /// <summary>
        /// Prefab for each sceneID, filled once in Awake.
        /// </summary>
        private Dictionary<int, GameObject> m_SubScenePrefabsDictionary;
        /// <summary>
        /// Live scene instances searched by FindInstantiatedSubScene; a scene leaves this list only
        /// when it is destroyed.
        /// </summary>
        private List<GameObject> m_InstantiatedScenesList;
        private Queue<ChangeSceneTask> m_ChangeSceneTaskQueue;
        /// <summary>
        /// Starts true, so every GoToScene request is ignored until the first scene raises
        /// EnableSceneTransit.
        /// </summary>
        private bool m_SceneInTransit = true;

        /// <summary>
        /// The scene shown now; ExecuteSceneTransit animates or hides it and then replaces it.
        /// </summary>
        private GameObject m_CurrentScene;

        // Use this for initialization
        void Awake()
        {
            s_Instance = this;
            
            m_SubScenePrefabsDictionary = new Dictionary<int, GameObject>();
            m_InstantiatedScenesList = new List<GameObject>();
            m_ChangeSceneTaskQueue = new Queue<ChangeSceneTask>();

            // Load all scenes from "/Resource/Prefab/SubScenePrefabs"
            GameObject[] subScenePrefabs = Resources.LoadAll<GameObject>("Prefab/SubScenePrefabs");

            int nTotalScene = subScenePrefabs.Length;
            for (int i = 0; i < nTotalScene; i++)
            {
                GameObject subScenePrefab = subScenePrefabs[i];
                AddPrefabToList(subScenePrefab);
            }
        }

        /// <summary>
        /// Start runs after every Awake, so the prefab dictionary is full before the menu is
        /// created.
        /// </summary>
        void Start()
        {
            // Check game language
            LanguageManager.SetGameLanguage();

            // Get Sound Configuration
            SoundConfiguration.Initialize();

            // Instantiate the first SubScene: the menu (SUBSCENE_MENU)
            InstantiateFirstSubScene();
        }

        private void AddPrefabToList(GameObject subScenePrefab)
        {
            // A prefab without a SubSceneObject makes the next-but-one line throw
            // NullReferenceException, and a second prefab with the same sceneID makes Add throw
            // ArgumentException; either stops the loading loop in Awake.
            SubSceneObject subSceneObject = subScenePrefab.GetComponent<SubSceneObject>();
            // Deactivating the prefab makes every copy made from it by NGUITools.AddChild start
            // inactive until SetActive(true) is called.
            subScenePrefab.SetActive(false);
            m_SubScenePrefabsDictionary.Add(subSceneObject.sceneID, subScenePrefab);
        }
        
        private void InstantiateFirstSubScene()
        {
            // Requires a prefab whose sceneID is SUBSCENE_MENU.
            m_CurrentScene = NGUITools.AddChild(this.gameObject, m_SubScenePrefabsDictionary[Constants.SUBSCENE_MENU]);
            m_CurrentScene.SetActive(true);
            m_InstantiatedScenesList.Add(m_CurrentScene);
            // These two events are how the manager hears the scene's readiness and its switch
            // requests.
            m_CurrentScene.GetComponent<SubSceneObject>().EnableSceneTransit += EnableSceneTransit;
            m_CurrentScene.GetComponent<SubSceneObject>().GoToScene += GoToScene;
            // Until this scene raises EnableSceneTransit, every GoToScene call is ignored.
            m_CurrentScene.GetComponent<SubSceneObject>().OnEnterSubScene();
        }

        public void OnShowCommunityButtonClick()
        {
            // Opens the community view through the API singleton with an empty completion
            // callback.
            CalneVanIxdalorAPI.GetInstance().ShowCommunity(() => {});
        }
        
        /// <summary>
        /// Linear search that returns the first live instance with the given sceneID, or null when
        /// none is kept.
        /// </summary>
        private GameObject FindInstantiatedSubScene(int sceneID)
        {
            GameObject resultInstance = null;
            foreach (GameObject subSceneInstance in m_InstantiatedScenesList)
            {
                if (subSceneInstance.GetComponent<SubSceneObject>().sceneID == sceneID)
                {
                    resultInstance = subSceneInstance;
                    break;
                }
            }
            return resultInstance;
        }

        public void EnableSceneTransit()
        {
            // Raised by the entered scene; after this, the next Update can start a queued switch.
            m_SceneInTransit = false;
        }

        public void GoToScene(int sceneID, int transitMode, bool destroyCurrentScene)
        {
            if (!m_SceneInTransit)  // Scene transition is finished: create a new scene transition task
            {
                ChangeSceneTask task;
                task.m_ToSceneID = sceneID;
                task.m_TransitMode = transitMode;
                task.m_DestroyCurrentScene = destroyCurrentScene;

                // Requests that arrive while a switch is running are dropped, not queued. Several
                // requests made while idle are all queued and then run one after another, each
                // waiting for the previous scene to become ready.
                m_ChangeSceneTaskQueue.Enqueue(task);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // If there's a scene transition task in Queue
            if (m_ChangeSceneTaskQueue.Count > 0)
            {
                // If the scene is not in transition
                if (m_SceneInTransit == false)
                {
                    // Let the scene in transition and execute the scene transition
                    m_SceneInTransit = true;
                    // The flag is set before the switch, so GoToScene calls raised during it are
                    // discarded.
                    ExecuteSceneTransit();
                }
            }
        }

        private void ExecuteSceneTransit()
        {
            // Update calls this only when the queue is not empty, so Dequeue does not throw here.
            ChangeSceneTask task = m_ChangeSceneTaskQueue.Dequeue();
            GameObject toSubSceneInstance = FindInstantiatedSubScene(task.m_ToSceneID);

            // If this scene doesn't exist then instantiate it
            if (toSubSceneInstance == null)
            {
                // Throws KeyNotFoundException if no prefab was loaded for this sceneID.
                toSubSceneInstance = NGUITools.AddChild(this.gameObject, m_SubScenePrefabsDictionary[task.m_ToSceneID]);
                toSubSceneInstance.GetComponent<SubSceneObject>().EnableSceneTransit += EnableSceneTransit;
                toSubSceneInstance.GetComponent<SubSceneObject>().GoToScene += GoToScene;
                // Kept instances are reused on later switches, so a scene that was hidden rather
                // than destroyed comes back with its earlier state.
                m_InstantiatedScenesList.Add(toSubSceneInstance);
            }

            // custom button to be displayed only on title screen
            GameObject canvas = GameObject.Find("Canvas");
            GameObject ixdalorCommunityButton;
            // GameObject.Find only returns an active object named Canvas; without one, the button
            // is left as it is.
            if (canvas)
            {
                // Transform.Find returns null if the child is missing, and the button is then left alone.
                Transform ixdalorCommunityButtonTransform = canvas.transform.Find("IxdalorCommunityButton");
                ixdalorCommunityButton = ixdalorCommunityButtonTransform != null ? ixdalorCommunityButtonTransform.gameObject : null;
                if (ixdalorCommunityButton != null)
                {
                    // The button is shown only when switching to the menu and is hidden for every
                    // other target.
                    if (task.m_ToSceneID == Constants.SUBSCENE_MENU)
                    {
                        ixdalorCommunityButton.SetActive(true);
                    }
                    else
                    {
                        ixdalorCommunityButton.SetActive(false);
                    }
                }
            }

            // When the mode is not TRANSITION_NONE, both scenes need TweenPosition and
            // TweenRotation components; a missing one causes a NullReferenceException below.
            TweenPosition fromPositionTween = m_CurrentScene.GetComponent<TweenPosition>();
            TweenRotation fromRotationTween = m_CurrentScene.GetComponent<TweenRotation>();

            TweenPosition toPositionTween = toSubSceneInstance.GetComponent<TweenPosition>();
            TweenRotation toRotationTween = toSubSceneInstance.GetComponent<TweenRotation>();

            if (task.m_TransitMode != TRANSITION_NONE)
            {
                // Rewinds each tween so that the from and to values set next play from their
                // start.
                fromPositionTween.ResetToBeginning();
                fromRotationTween.ResetToBeginning();
                toPositionTween.ResetToBeginning();
                toRotationTween.ResetToBeginning();
            }

            if (task.m_TransitMode == TRANSITION_ROTATE_COUNTERCLOCKWISE)
            {
                // The old scene slides from the origin to (-1650, -600) while turning to 40
                // degrees on z. The new scene comes from (1650, -600) at -40 degrees back to the
                // origin. All four tweens take one second with ease-out.
                fromPositionTween.from = new Vector3(0, 0, 0);
                fromPositionTween.to = new Vector3(-1650, -600, 0);
                fromPositionTween.style = UITweener.Style.Once;
                fromPositionTween.method = UITweener.Method.EaseOut;
                fromPositionTween.duration = 1.0f;
                fromPositionTween.Play(true);

                fromRotationTween.from = new Vector3(0, 0, 0);
                fromRotationTween.to = new Vector3(0, 0, 40);
                fromRotationTween.style = UITweener.Style.Once;
                fromRotationTween.method = UITweener.Method.EaseOut;
                fromRotationTween.duration = 1.0f;
                fromRotationTween.Play(true);

                toSubSceneInstance.gameObject.transform.localPosition = new Vector3(1650, -600, 0);
                toPositionTween.from = toSubSceneInstance.gameObject.transform.localPosition;
                toPositionTween.to = new Vector3(0, 0, 0);
                toPositionTween.style = UITweener.Style.Once;
                toPositionTween.method = UITweener.Method.EaseOut;
                toPositionTween.duration = 1.0f;
                toPositionTween.Play(true);

                toRotationTween.from = new Vector3(0, 0, -40);
                toRotationTween.to = new Vector3(0, 0, 0);
                toRotationTween.style = UITweener.Style.Once;
                toRotationTween.method = UITweener.Method.EaseOut;
                toRotationTween.duration = 1.0f;
                toRotationTween.Play(true);
            }
            else if (task.m_TransitMode == TRANSITION_ROTATE_CLOCKWISE)
            {
                // Mirrors the block above, with the signs of the x offsets and the angles flipped.
                fromPositionTween.from = new Vector3(0, 0, 0);
                fromPositionTween.to = new Vector3(1650, -600, 0);
                fromPositionTween.style = UITweener.Style.Once;
                fromPositionTween.method = UITweener.Method.EaseOut;
                fromPositionTween.duration = 1.0f;
                fromPositionTween.Play(true);

                fromRotationTween.from = new Vector3(0, 0, 0);
                fromRotationTween.to = new Vector3(0, 0, -40);
                fromRotationTween.style = UITweener.Style.Once;
                fromRotationTween.method = UITweener.Method.EaseOut;
                fromRotationTween.duration = 1.0f;
                fromRotationTween.Play(true);

                toSubSceneInstance.gameObject.transform.localPosition = new Vector3(-1650, -600, 0);
                toPositionTween.from = toSubSceneInstance.gameObject.transform.localPosition;
                toPositionTween.to = new Vector3(0, 0, 0);
                toPositionTween.style = UITweener.Style.Once;
                toPositionTween.method = UITweener.Method.EaseOut;
                toPositionTween.duration = 1.0f;
                toPositionTween.Play(true);

                toRotationTween.from = new Vector3(0, 0, 40);
                toRotationTween.to = new Vector3(0, 0, 0);
                toRotationTween.style = UITweener.Style.Once;
                toRotationTween.method = UITweener.Method.EaseOut;
                toRotationTween.duration = 1.0f;
                toRotationTween.Play(true);
            }

            // Both completion hooks hang on the incoming rotation tween. When that one-second
            // tween ends, the new scene's OnEnterSubScene runs and the old scene is destroyed.
            if (task.m_TransitMode != TRANSITION_NONE)
            {
                EventDelegate.Add(toRotationTween.onFinished, toSubSceneInstance.GetComponent<SubSceneObject>().OnEnterSubScene);

                if (task.m_DestroyCurrentScene)
                {
                    // Removing and unsubscribing at once means a later request for this sceneID
                    // creates a fresh instance, and this scene can no longer trigger switches
                    // while it animates out.
                    m_InstantiatedScenesList.Remove(m_CurrentScene);
                    m_CurrentScene.GetComponent<SubSceneObject>().EnableSceneTransit -= EnableSceneTransit;
                    m_CurrentScene.GetComponent<SubSceneObject>().GoToScene -= GoToScene;
                    EventDelegate.Add(toRotationTween.onFinished, m_CurrentScene.GetComponent<SubSceneObject>().OnExitScreenDestroy);
                }
            }
            else if (task.m_TransitMode == TRANSITION_NONE)
            {
                if (task.m_DestroyCurrentScene)
                {
                    m_InstantiatedScenesList.Remove(m_CurrentScene);
                    m_CurrentScene.GetComponent<SubSceneObject>().EnableSceneTransit -= EnableSceneTransit;
                    m_CurrentScene.GetComponent<SubSceneObject>().GoToScene -= GoToScene;
                    m_CurrentScene.GetComponent<SubSceneObject>().OnExitScreenDestroy();
                }
                else
                {
                    // Only the instant mode deactivates a kept scene; in the animated modes it
                    // stays active at its off-screen tween target.
                    m_CurrentScene.SetActive(false);
                }
                // In instant mode the enter hook runs here, before the SetActive(true) at the end
                // of the method.
                toSubSceneInstance.GetComponent<SubSceneObject>().OnEnterSubScene();
            }

            toSubSceneInstance.SetActive(true);
            // From here on, the next switch animates this scene out.
            m_CurrentScene = toSubSceneInstance;
        }
    }
}
