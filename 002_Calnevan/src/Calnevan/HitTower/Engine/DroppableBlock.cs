/*
 * Drives one block: AssignProperties picks the color and its base, face and eyes sprites, and the
 * Play methods reuse the single TweenPosition for the hit, drop, die and timer-up moves. Only the
 * hit tween ends in OnBlockDie, which hides the block and raises BlockDie; die and timer-up call
 * the caller's delegate instead, and drop calls nothing. Start must run first, since it caches the
 * tween and builds the OnBlockDie delegate.
 */
using System;
using UnityEngine;
using Calnevan.HitTower.Data;

namespace Calnevan.HitTower.Engine
{
	/// <summary>
    /// Class DroppableBlock
    /// 
	/// Controls the droppable block :3
	/// </summary>
    public class DroppableBlock : MonoBehaviour
	{
        // Block die event handler
        // block will call this handler when the position tween animation finish
		public delegate void BlockDieHandler (DroppableBlock block);
		
		// The below code belongs to Dispatching event block die
		public event BlockDieHandler BlockDie;

		private BlockColor m_ColorType;
        private TweenPosition m_PositionTween;

        /// <summary>
        /// Built once in Start so that every hit reuses the same delegate for OnBlockDie.
        /// </summary>
        private EventDelegate TweenFinished;

        /// <summary>
        /// Hit, die and timer-up moves start from this point rather than from the block's current
        /// position; drop is the only tween that starts where the block is.
        /// </summary>
        private static Vector3 HIT_FROM_VECTOR = new Vector3 (0.0f, -80.0f, 0.0f);
        private static Vector3 HIT_TO_VECTOR = new Vector3 (900.0f, -80.0f, 0.0f);

        private static Vector3 DIE_TO_VECTOR = new Vector3 (-4500.0f, -80.0f, 0.0f);


		public BlockColor ColorType
		{
			get
			{
				return m_ColorType;
			}
		}

		// Use this for initialization
		void Start ()
        {
            m_PositionTween = gameObject.GetComponent<TweenPosition>();
            TweenFinished = new EventDelegate(OnBlockDie);
        }

		// Update is called once per frame
		void Update ()
		{
		}
			
		/// <summary>
		/// Colors outside the six cases give an empty name, so the base sprite name becomes just
		/// "Base_".
		/// </summary>
		private string GetColorName(BlockColor color)
		{
			string ret = String.Empty;
			
			switch (color) {
			case BlockColor.RED:
                ret = "Red";
				break;
			case BlockColor.BLUE:
                ret = "Blue";
				break;
			case BlockColor.YELLOW:
                ret = "Yellow";
				break;
			case BlockColor.GREEN:
                ret = "Green";
				break;
			case BlockColor.ORANGE:
                ret = "Orange";
				break;
			case BlockColor.PURPLE:
                ret = "Purple";
				break;
			}
			
			return ret;
		}

        /// <summary>
        /// Picks the face sprite color that goes with each base color; pairs share a face, as RED
        /// and GREEN both give Yellow and BLUE and PURPLE both give Orange.
        /// </summary>
        private string GetFaceColor(BlockColor color)
        {
            string ret = String.Empty;

            switch (color)
            {
                case BlockColor.RED:
                    ret = "Yellow";
                    break;
                case BlockColor.BLUE:
                    ret = "Orange";
                    break;
                case BlockColor.YELLOW:
                    ret = "Red";
                    break;
                case BlockColor.GREEN:
                    ret = "Yellow";
                    break;
                case BlockColor.ORANGE:
                    ret = "Blue";
                    break;
                case BlockColor.PURPLE:
                    ret = "Orange";
                    break;
            }

            return ret;
        }
		
		public void AssignProperties(BlockColor color)
        {
			m_ColorType = color;

            string baseSpriteName = "Base_" + GetColorName(color);
            string faceSpriteName = "chickface" + GetFaceColor(color);

			// Only children named Eyes, Face and BaseColor are changed, and each of them needs a
			// UISprite; other children are skipped.
			foreach (Transform child in transform) {
					switch (child.name) {
					case "Eyes":
						// The integer overload excludes the upper bound, so this picks eyes1 to
						// eyes7.
						int eyesNumber = UnityEngine.Random.Range (1, 8);
						child.gameObject.GetComponent<UISprite> ().spriteName = "eyes" + eyesNumber;
						break;
					case "Face":
						child.gameObject.GetComponent<UISprite> ().spriteName = faceSpriteName;
						break;
					case "BaseColor":
						child.gameObject.GetComponent<UISprite> ().spriteName = baseSpriteName;
						break;
					}
				}
		}
        
        public void PlayHitPositionTween()
        {
            m_PositionTween.from = HIT_FROM_VECTOR;
            m_PositionTween.to = HIT_TO_VECTOR;
            m_PositionTween.style = UITweener.Style.Once;
            m_PositionTween.duration = 0.2f;
            // Clearing before each play drops the previous play's callback, so a drop tween run
            // after a hit does not call OnBlockDie. Resetting before PlayForward restarts the
            // tween from the new from value.
            m_PositionTween.onFinished.Clear();
            m_PositionTween.SetOnFinished(TweenFinished);
            m_PositionTween.ResetToBeginning();
			m_PositionTween.PlayForward();
        }

        public void PlayDropPositionTween(Vector3 targetPos)
        {
            m_PositionTween.from = transform.localPosition;
            m_PositionTween.to = targetPos;
            m_PositionTween.style = UITweener.Style.Once;
            m_PositionTween.duration = 0.1f;
            m_PositionTween.onFinished.Clear();
            m_PositionTween.ResetToBeginning();
            m_PositionTween.PlayForward();
        }

        public void PlayDiePositionTween(EventDelegate onFinish)
        {
            m_PositionTween.from = HIT_FROM_VECTOR;
            m_PositionTween.to = DIE_TO_VECTOR;
            m_PositionTween.style = UITweener.Style.Once;
            m_PositionTween.duration = 1f;
            m_PositionTween.onFinished.Clear();
            if (onFinish != null)
            {
                m_PositionTween.SetOnFinished(onFinish);
            }
            m_PositionTween.ResetToBeginning();
            m_PositionTween.PlayForward();
        }

        public void PlayTimerUpTween(EventDelegate onFinish)
        {
            m_PositionTween.from = HIT_FROM_VECTOR;
            // From and to are the same point, so the block holds still for one second and the
            // tween serves only as a delay before onFinish.
            m_PositionTween.to = HIT_FROM_VECTOR;
            m_PositionTween.style = UITweener.Style.Once;
            m_PositionTween.duration = 1f;
            m_PositionTween.onFinished.Clear();
            if (onFinish != null)
            {
                m_PositionTween.SetOnFinished(onFinish);
            }
            m_PositionTween.ResetToBeginning();
            m_PositionTween.PlayForward();
        }

		/// <summary>
        /// Raises the block die event.
        /// </summary>
        public void OnBlockDie()
        {
			// Listeners receive the block already deactivated.
			gameObject.SetActive(false);
			BlockDie (this);
		}
	}
}
