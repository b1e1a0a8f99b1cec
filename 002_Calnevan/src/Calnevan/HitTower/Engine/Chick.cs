/*
 * On click, restarts the chick's own position tween and, if a sound prefab is set, spawns a child
 * that fades out over 0.75 seconds while moving upward between random points.
 */
using UnityEngine;

namespace Calnevan.HitTower.Engine
{	
    public class Chick : MonoBehaviour
    {
        private const float TWEEN_DURATION = 0.75f;
        private TweenPosition m_TweenPosition;
        public GameObject m_ChickSoundPrefab;

        private void Start()
        {
            m_TweenPosition = GetComponent<TweenPosition>();
        }

        public void OnChickClick()
        {
            m_TweenPosition.ResetToBeginning();
            m_TweenPosition.Play(true);

            if (m_ChickSoundPrefab != null)
            {
                GameObject go = NGUITools.AddChild(this.gameObject, m_ChickSoundPrefab);
                
                TweenAlpha ta = TweenAlpha.Begin(go, TWEEN_DURATION, 1f);
                ta.from = 1f;
                ta.to = 0f;
                ta.Play(true);
                
                // The horizontal drift x2 - x1 is within ±50 and becomes a tilt of up to 15
                // degrees the opposite way: a drift of +50 gives -15, a drift of -25 gives 7.5.
                float x1 = Random.Range(400f, 450f);
                float x2 = x1 + Random.Range(-50f, 50f);
                float rotz = -(x2 - x1) * 1f / 50f * 15f;

                TweenPosition tp = TweenPosition.Begin(go, TWEEN_DURATION, Vector3.zero);
                tp.from = new Vector3(x1, Random.Range(150f, 250f), 0f);
                tp.to = new Vector3(x2, Random.Range(250f, 350), 0f);
                tp.Play(true);

                go.transform.Rotate(0f, 0f, rotz);
            }
        }

        private void OnTweenFinished()
        {
        }
    }
}
