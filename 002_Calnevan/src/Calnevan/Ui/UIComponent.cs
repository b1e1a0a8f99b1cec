using UnityEngine;
using Calnevan.Events;

namespace Calnevan.Ui
{
    /// <summary>
    /// Base class of the UI scripts: an event dispatcher that can look up the objects below it.
    /// </summary>
    public class UIComponent : EventDispatcher
    {
        /// <summary>
        /// Finds the descendant with the given name at any depth, inactive ones too.
        /// </summary>
        /// <param name="name">Name of the object</param>
        /// <returns>The first match, searching each child before its siblings' children; null if none.</returns>
        public GameObject GetChildGameObject(string name)
        {
            return FindChild(transform, name);
        }

        private static GameObject FindChild(Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                if (child.name == name)
                {
                    return child.gameObject;
                }

                GameObject found = FindChild(child, name);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
