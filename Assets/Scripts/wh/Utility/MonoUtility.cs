using UnityEngine;

namespace wh.Utility
{
    /// <summary>
    /// Component and physics helpers. AddComponent gets or adds, so pooled objects that come back
    /// keep one of each.
    /// </summary>
    public static class MonoUtility
    {
        /// <summary>
        /// Rays cast side by side across a box's width.
        /// </summary>
        private const int BOX_RAYS = 5;

        public static T AddComponent<T>(GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            return component != null ? component : go.AddComponent<T>();
        }

        /// <summary>
        /// The collider that NGUI needs to send presses and clicks to the object.
        /// </summary>
        public static BoxCollider AddBoxCollider(GameObject go)
        {
            return AddComponent<BoxCollider>(go);
        }

        /// <summary>
        /// Gets or adds the NGUI button, with the collider that lets it be clicked.
        /// </summary>
        public static UIButton AddButton(GameObject go)
        {
            AddBoxCollider(go);
            return AddComponent<UIButton>(go);
        }

        public static bool RayCast(Vector3 origin, Vector3 direction, float distance, out RaycastHit hit, int layerMask)
        {
            return Physics.Raycast(origin, direction, out hit, distance, layerMask);
        }

        /// <summary>
        /// Sweeps a line of the given width, centred on origin along widthDirection, for distance
        /// along direction: parallel rays across the width, giving the nearest hit.
        /// </summary>
        public static bool BoxCast(Vector3 origin, Vector3 widthDirection, float width, Vector3 direction, float distance, out RaycastHit hit, int layerMask)
        {
            hit = new RaycastHit();
            bool found = false;
            for (int i = 0; i < BOX_RAYS; i++)
            {
                Vector3 start = origin + widthDirection.normalized * width * ((float)i / (BOX_RAYS - 1) - 0.5f);
                RaycastHit rayHit;
                if (Physics.Raycast(start, direction, out rayHit, distance, layerMask) && (!found || rayHit.distance < hit.distance))
                {
                    hit = rayHit;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// The renderer's shared material, so a tint reaches every object that uses it.
        /// </summary>
        public static Material GetMaterial(this Renderer renderer)
        {
            return renderer.sharedMaterial;
        }
    }
}
