// Stand-in for the Unity engine (UnityEngine): Camera with perspective projection between world,
// viewport and screen (orthographicSize is only held); Camera.main is the enabled camera tagged MainCamera.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public int cullingMask = -1;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

        /// <summary>
        /// Read-only here and always taken from pixelRect, while Unity lets aspect be set. A
        /// zero-height rect gives 1.
        /// </summary>
        public float aspect { get { Rect p = pixelRect; return p.height == 0f ? 1f : p.width / p.height; } }

        // Half extents of the view at distance z in front of the camera.
        Vector2 HalfSize(float z)
        {
            float h = z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfSize(v.z);
            return new Vector3((v.x / half.x + 1f) * 0.5f, (v.y / half.y + 1f) * 0.5f, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfSize(position.z);
            Vector3 v = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * v;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return ViewportToWorldPoint(new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z));
        }
    }
}
