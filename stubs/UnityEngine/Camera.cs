// Stand-in for the Unity engine: an orthographic camera's projection over the screen, written from
// the game's calls. Not the engine: nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        /// <summary>
        /// World units per screen pixel: the view is two orthographic sizes high.
        /// </summary>
        private float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var eye = transform.position;
            return new Vector3(eye.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                               eye.y + (position.y - Screen.height / 2f) * UnitsPerPixel,
                               eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var eye = transform.position;
            return new Vector3((position.x - eye.x) / UnitsPerPixel + Screen.width / 2f,
                               (position.y - eye.y) / UnitsPerPixel + Screen.height / 2f,
                               position.z - eye.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0));
            return new Ray(origin, Vector3.forward);
        }

        public static Camera[] allCameras
        {
            get
            {
                var cameras = new List<Camera>();
                foreach (var go in EngineHost.Objects())
                {
                    var camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled && go.activeInHierarchy) cameras.Add(camera);
                }
                return cameras.ToArray();
            }
        }

        /// <summary>
        /// The first enabled camera of the scene.
        /// </summary>
        public static Camera main
        {
            get
            {
                var cameras = allCameras;
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }
    }
}
