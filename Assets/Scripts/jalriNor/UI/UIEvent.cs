using UnityEngine;

namespace jalriNor.UI
{
    /// <summary>
    /// Base of the UI event components on prefabs: the action an accepted event runs is set on the
    /// prefab, as a message name sent to a target object (this object when none is set).
    /// </summary>
    public class UIEvent : MonoBehaviour
    {
        public GameObject target;

        public string functionName;

        /// <summary>
        /// Sends functionName, with this object as the argument; nothing when no name is set.
        /// </summary>
        protected void DoAction()
        {
            if (string.IsNullOrEmpty(functionName)) return;
            (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
