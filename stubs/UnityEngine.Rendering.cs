// Stand-in for the Unity engine rendering and app settings: materials, textures, renderers, lights, cameras, canvas, quality, screen, application.
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        private Material[] mats = new Material[0];

        public Material material
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length > 0) { mats[0] = value; } else { mats = new[] { value }; } }
        }

        /// <summary>A copy of the array, as in Unity: assign it back to change the renderer.</summary>
        public Material[] materials { get { return mats.ToArray(); } set { mats = value.ToArray(); } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public enum LightShadows { None = 0, Soft = 2 }

    public class Light : Behaviour
    {
        public LightShadows shadows;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active scene object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return Host.Objects.Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
                    .SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);
            }
        }
    }

    public class Canvas : Behaviour
    {
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit;
        public static float shadowDistance = 50f;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        /// <summary>Set by the host (LinuxPlayer after Host.Reset).</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
    }
}
