/*
 * Shows a text label through Unity's immediate-mode GUI once ShowToast is called, and destroys its
 * game object when the app pauses. Text and TextGUIStyle must be set before ShowToast, which
 * measures them to size and place the label.
 */
using UnityEngine;
using System;

namespace Ixdalor.UnitySDK.Sample {
    public class ToastObj : MonoBehaviour {
        public static int displayingCount = 0;
        private bool displayed = false;

        void OnGUI() {
            if (displayed) {
                GUI.Label(toastRect, new GUIContent(Text), TextGUIStyle);
            }                
        }

        void OnDestroy() {
        }

        public void ShowToast() {
            displayed = true;
            // The rectangle is computed only here, so later changes to Text or style don't resize
            // it.
            toastRect = GetTextRect();
            ToastObj.displayingCount++;
        }

        public Rect toastRect {
            get;
            private set;
        }

        public String Text {
            get;
            set;
        }

        public GUIStyle TextGUIStyle {
            get;
            set;
        }

        public Vector2 TextPosition {
            get;
            set;
        }

        protected Rect GetTextRect() {
            Rect result = new Rect ();
            Vector2 textSize = TextGUIStyle.CalcSize (new GUIContent(Text));
            // For a 100x20 text size: width 130, height 36, or 44 past 60 characters.
            result.width = textSize.x * 1.3f;
            result.height = textSize.y * 1.8f;
            if(Text.Length > 60) {
                result.height = textSize.y * 2.2f;
            }
            if(result.width > Screen.width)
                result.width = Screen.width;
            if(result.height > Screen.height * 0.8f)
                result.height = Screen.height * 0.8f;
            
            float x = TextPosition.x;
            // A zero coordinate means unset: on an 800-wide screen x becomes (800-130)/2 = 335,
            // and y falls back to 5.
            if (x == 0f) {
                x = (Screen.width - result.width) / 2f;
            }
            result.x = x;

            float y = TextPosition.y;
            if (y == 0f) {
                y = 5;
            }
            result.y = y;
            return result;
        }

        void OnApplicationPause(bool pauseStatus) {
            // Only pausing destroys the toast, not resuming.
            if(pauseStatus) {
                DestroyObject (gameObject);
            }
        }

    }
}
