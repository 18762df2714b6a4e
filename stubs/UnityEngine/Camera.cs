/* Stand-in for the engine's Camera: keeps its settings and does the projection math (screen and
   viewport points to rays and world points) from its transform and the Screen size; nothing is
   drawn. main is the first enabled camera tagged MainCamera. */
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        float[] cullDistances = new float[32];

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public float depth { get; set; }

        public bool orthographic { get; set; }

        public bool isOrthoGraphic
        {
            get { return orthographic; }
            set { orthographic = value; }
        }

        public float orthographicSize { get; set; } = 5f;

        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

        public DepthTextureMode depthTextureMode { get; set; }

        public bool layerCullSpherical { get; set; }

        public float[] layerCullDistances
        {
            get { return (float[])cullDistances.Clone(); }
            set
            {
                float[] copy = new float[32];
                if (value != null)
                {
                    System.Array.Copy(value, copy, System.Math.Min(32, value.Length));
                }
                cullDistances = copy;
            }
        }

        public float aspect
        {
            get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; }
        }

        public static Camera main
        {
            get
            {
                foreach (Camera camera in allCameras)
                {
                    if (camera.gameObject.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> cameras = new List<Camera>();
                foreach (Object found in EngineHost.FindObjects(typeof(Camera)))
                {
                    Camera camera = (Camera)found;
                    if (camera.enabled)
                    {
                        cameras.Add(camera);
                    }
                }
                return cameras.ToArray();
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewport(position));
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToCameraSpace(position, nearClipPlane);
            if (orthographic)
            {
                return new Ray(transform.TransformPoint(near), transform.forward);
            }
            Vector3 direction = transform.TransformDirection(near);
            return new Ray(transform.position + direction, direction);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewport(position));
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ViewportToCameraSpace(position, position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographic ? orthographicSize : Mathf.Abs(local.z) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * aspect;
            if (halfHeight < 1E-07f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(0.5f + local.x / halfWidth * 0.5f, 0.5f + local.y / halfHeight * 0.5f, local.z);
        }

        /* A point in camera space (before the camera's rotation) for a viewport point at a given
           distance along the view axis. */
        Vector3 ViewportToCameraSpace(Vector3 viewport, float distance)
        {
            float halfHeight = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * aspect;
            return new Vector3((viewport.x * 2f - 1f) * halfWidth, (viewport.y * 2f - 1f) * halfHeight, distance);
        }

        static Vector3 ScreenToViewport(Vector3 position)
        {
            float width = Mathf.Max(1, Screen.width);
            float height = Mathf.Max(1, Screen.height);
            return new Vector3(position.x / width, position.y / height, position.z);
        }
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        Forward = 1,
        DeferredLighting = 2
    }

    [System.Flags]
    public enum DepthTextureMode
    {
        None = 0
    }
}
