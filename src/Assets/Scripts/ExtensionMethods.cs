using UnityEngine;

namespace Assets.Scripts
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Inverts the active state of the gameobject.
        /// </summary>
        /// <param name="gameObject"> the gameObject to invert the active state of.</param>
        public static void InvertActive(this GameObject gameObject)
        {
            gameObject.SetActive(!gameObject.activeInHierarchy);
        }
    }
}
