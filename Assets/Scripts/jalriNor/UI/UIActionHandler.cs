using UnityEngine;
using jalriNor.Unity;

namespace jalriNor.UI
{
    /// <summary>
    /// Sees every UI press and drag before the pressed object's own callbacks: it keeps the object
    /// the touch holds down and how far the touch has dragged since it went down.
    /// </summary>
    public class UIActionHandler : SingletonScript<UIActionHandler>
    {
        /// <summary>
        /// The object held down now, or null.
        /// </summary>
        public GameObject pressed;

        /// <summary>
        /// The drag on the pressed object since the press.
        /// </summary>
        public Vector2 dragged;

        public void HandlePressed(GameObject go, bool state)
        {
            if (state)
            {
                pressed = go;
                dragged = Vector2.zero;
            }
            else if (pressed == go)
            {
                pressed = null;
            }
        }

        public void HandleDrag(GameObject go, Vector2 delta)
        {
            if (go == pressed) dragged += delta;
        }
    }
}
