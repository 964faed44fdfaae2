// Stand-in for Unity's UnityEngine.Camera (plain, for running the game's scripts without the engine): holds its settings and does the real viewport/screen/world math; renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_All = new List<Camera>();

        public Camera() { s_All.Add(this); }

        /// <summary>The first enabled camera tagged "MainCamera" on an active object, or null.</summary>
        public static Camera main
        {
            get
            {
                s_All.RemoveAll(c => ReferenceEquals(c, null) || c.m_Destroyed);
                foreach (var c in s_All)
                    if (c.m_GameObject != null && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>
        /// Both are fixed here, so perspective math always uses a 60 degree vertical view; on
        /// Unity's camera they are settable properties.
        /// </summary>
        private const float fieldOfView = 60f, nearClipPlane = 0.3f;

        /// <summary>Orthographic by default, as a 2D project's cameras are.</summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        /// <summary>Viewport rectangle in normalized screen coordinates.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        private float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        private float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

        private Rect pixelRect => new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight);
        private float aspect
        {
            get { var p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
        }

        /// <summary>Draws no objects (there is no renderer here); a solid-colour clear still fills the target texture.</summary>
        public void Render()
        {
            if (targetTexture == null) return;
            targetTexture.Create();
            if (clearFlags == CameraClearFlags.SolidColor) targetTexture.Fill(backgroundColor);
        }

        private Vector3 ToLocal(Vector3 world)
        {
            var t = transform;
            return Quaternion.Inverse(t.rotation) * (world - t.position);
        }

        private Vector3 FromLocal(Vector3 local)
        {
            var t = transform;
            return t.position + t.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var l = ToLocal(position);
            float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * l.z;
            float halfW = halfH * aspect;
            if (halfH == 0f) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(0.5f + l.x / (2f * halfW), 0.5f + l.y / (2f * halfH), l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
            float halfW = halfH * aspect;
            var l = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
            return FromLocal(l);
        }

        private Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var p = pixelRect;
            return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        private Ray ViewportPointToRay(Vector3 position)
        {
            var t = transform;
            if (orthographic)
                return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), t.rotation * Vector3.forward);
            var far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            // A perspective ray here starts at the camera's position; Unity's starts on the near
            // plane, with the same direction.
            return new Ray(t.position, far - t.position);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}
