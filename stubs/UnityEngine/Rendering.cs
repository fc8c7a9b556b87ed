// Stand-in for Unity's engine: renderers, materials, textures, sprites and the screen/quality settings, as plain data holders (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Sprite : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader in this stub, unlike Unity, whose Shader.Find returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color color { get { return colors.TryGetValue("_Color", out Color c) ? c : Color.white; } set { colors["_Color"] = value; } }
        public Texture mainTexture { get { return textures.GetValueOrDefault("_MainTex"); } set { textures["_MainTex"] = value; } }

        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        /// <summary>
        /// The value is dropped in this stub, unlike Unity, which stores the float on the material.
        /// </summary>
        public void SetFloat(string propertyName, float value) { }

        internal Material Copy()
        {
            return new Material
            {
                name = name + " (Instance)", shader = shader,
                textures = new Dictionary<string, Texture>(textures),
                colors = new Dictionary<string, Color>(colors)
            };
        }
    }

    // Like Unity, reading material gives this renderer its own copy of the assigned material once.
    public class Renderer : Component
    {
        public bool enabled = true;
        Material mat;
        bool ownMat;

        public Material material
        {
            get
            {
                if (mat == null) mat = new Material();
                else if (!ownMat) mat = mat.Copy();
                ownMat = true;
                return mat;
            }
            set { mat = value; ownMat = false; }
        }

        internal override Component Copy()
        {
            var copy = (Renderer)base.Copy();
            copy.ownMat = false;
            return copy;
        }

        /// <summary>
        /// In this stub the bounds are just the transform's position and lossy scale, unlike Unity,
        /// which gives the world-space box around the rendered mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position) { }
        public void SetColors(Color start, Color end) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; }
    }

    public static class QualitySettings
    {
        static int level;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
    }

    // The host may set width and height; the game runs on a phone held upright.
    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum AndroidActivityIndicatorStyle { Small = 2 }

    public static class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
    }
}
