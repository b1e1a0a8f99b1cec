/*
 * Base for each scene's controller component: on Awake it obtains the shared ApplicationDirector,
 * passing this scene's info, which only matters if no director exists yet. Unity's Awake,
 * OnEnable, Start, Update and OnDestroy messages each do fixed work and then call a matching
 * virtual Scene hook for subclasses. Navigation goes through GoToScene to the director, and the
 * Escape and Menu keys become OnBack and OnMenu.
 */
using UnityEngine;
using Calnevan.Sound;

namespace Calnevan.Core
{
    public abstract class SceneDirector : ModalComponentContainer
    {
        public AudioSource BackgroundMusic;

        private ApplicationDirector m_Director;

        protected abstract ISceneInfo GetSceneInfo();

        public void Awake()
        {
            // The first SceneDirector to wake creates the director, whose constructor loads that
            // info's first scene; later ones get the existing instance and their info is not used.
            m_Director = ApplicationDirector.GetInstance(GetSceneInfo());

            SceneOnAwake();
        }

        public override void Start()
        {
            base.Start();

            SceneOnStart();
        }

        public void OnEnable()
        {
            PlayBackgroundMusic();

            SceneOnEnable();
        }

        internal void PlayBackgroundMusic()
        {
			// Checked on each enable, so with music turned off in the sound settings an enabled
			// scene stops its track instead of playing it.
			if (BackgroundMusic != null)
            {
				if (SoundConfiguration.IsMusicEnabled)
                {
					BackgroundMusic.Play();
				}
                else
                {
					BackgroundMusic.Stop ();
				}
			}
        }

        protected void GoToScene(int sceneID)
        {
            m_Director.SetScene(sceneID);
        }

        void OnDestroy()
        {
            SceneOnDestroy();
        }

        protected virtual void SceneOnEnable()
        {
        }

        protected virtual void SceneOnStart()
        {
        }

        protected virtual void SceneOnUpdate()
        {
        }

        protected virtual void SceneOnAwake()
        {
        }

        protected virtual void SceneOnDestroy()
        {
        }

        protected virtual void OnBack()
        {
            // do nothing
        }

        protected virtual void OnMenu()
        {
            // do nothing
        }

        protected override void Update()
        {
            base.Update();

            // Both keys are checked every frame after the base update and before the subclass
            // hook.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnBack();
            }

            if (Input.GetKeyUp(KeyCode.Menu))
            {
                OnMenu();
            }

            SceneOnUpdate();
        }

        /// <summary>
        /// Workaround for black menu bg issues
        /// </summary>
        /// <param name="paused"></param>
        void OnApplicationPause (bool paused)
        {
            Object[] smrs = GameObject.FindObjectsOfType(typeof(SkinnedMeshRenderer));
            foreach (SkinnedMeshRenderer smr in smrs)
            {
                smr.sharedMesh.vertices = smr.sharedMesh.vertices;
                smr.sharedMesh.colors = smr.sharedMesh.colors;
                smr.sharedMesh.colors32 = smr.sharedMesh.colors32;
                smr.sharedMesh.uv = smr.sharedMesh.uv;
            }
        }
    }
}
