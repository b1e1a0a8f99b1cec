using UnityEngine;

using Calnevan.Ui;

namespace Calnevan.HitTower.Engine
{
    /// <summary>
    /// Base class for sub-scenes: a scene raises EnableSceneTransit when ready and GoToScene to ask
    /// for a change; SubSceneManager handles both.
    /// </summary>
    public class SubSceneObject : UIComponent
    {
        public int sceneID;

        public delegate void EnableSceneTransitHandler();
        public event EnableSceneTransitHandler EnableSceneTransit;

        public delegate void GoToSceneHandler(int sceneID, int transitMode, bool destroyCurrentScene);
        public event GoToSceneHandler GoToScene;

        protected void RaiseEnableSceneTransit()
        {
            // Without a subscriber, for example after the manager has detached, nothing happens.
            if (EnableSceneTransit != null)
            {
                EnableSceneTransit();
            }
        }

        // Called when entering a SubScene
        public virtual void OnEnterSubScene()
        {
        }

        // Must be called when every single animations have been finished.
        public virtual void OnEnterSubSceneDone()
        {   
        }

        // Called when exiting a SubScene
        public virtual void OnExitSubScene(int sceneID, int transitMode, bool destroyCurrentScene)
        {
        }

        // Must be called when every single animations and transitions have been finished.
        public virtual void OnExitSubSceneDone(int sceneID, int transitMode, bool destroyCurrentScene)
        {
            // The manager drops this request unless the transit lock has been released.
            if (GoToScene != null)
            {
                GoToScene(sceneID, transitMode, destroyCurrentScene);
            }
        }

        // Called when back button on Android is clicked
        public virtual void OnBackButtonClicked()
        {
        }

        public virtual void OnExitScreenDestroy()
        {
            Destroy(gameObject);
        }
    }
}
