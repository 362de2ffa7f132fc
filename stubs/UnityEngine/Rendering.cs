// Stand-in for Unity (UnityEngine): what only shows on a screen or plays on a speaker keeps its state here.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        Vector2 GetTextureOffset(string propertyName)
        {
            return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            offsets[propertyName] = offset;
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            scales[propertyName] = scale;
        }
    }

    public class Renderer : Component
    {
        internal bool enabledField = true;
        [NonSerialized] Material instance;

        public bool enabled
        {
            get { return enabledField; }
            set { enabledField = value; }
        }

        public Material material
        {
            get { return instance ?? (instance = new Material()); }
            set { instance = value; }
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter != null && filter.sharedMesh != null && filter.sharedMesh.vertices.Length > 0)
                {
                    Bounds local = filter.sharedMesh.bounds;
                    return Physics.WorldBox(transform, local.center, local.size);
                }
                return Physics.WorldBox(transform, Vector3.zero, Vector3.one);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        internal Bounds bounds;

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            normals = new Vector3[0];
        }

        public void RecalculateBounds()
        {
            bounds = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in vertices)
            {
                bounds.Encapsulate(v);
            }
        }

        /// <summary>
        /// Normals stay as they were, unlike Unity, which computes them from the triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }

        public void Optimize()
        {
        }
    }

    public class MeshFilter : Component
    {
        internal Mesh sharedMesh;

        public Mesh mesh
        {
            get { return sharedMesh ?? (sharedMesh = new Mesh()); }
            set { sharedMesh = value; }
        }
    }

    public class Projector : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float playbackTime;

        bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetBool(string name, bool value)
        {
            bool changed = GetBool(name) != value;
            bools[name] = value;
            if (changed)
            {
                Host.BoolChanged(this, name, value);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public bool mute;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        internal static Texture2D FromPng(byte[] png)
        {
            if (png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G')
            {
                return new Texture2D(8, 8);
            }
            return new Texture2D(png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
        }

        /// <summary>
        /// Nothing is copied, so the texture holds no pixels. Unity's ReadPixels copies screen
        /// pixels into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        internal Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Only the rect is kept and the texture and pivot are dropped, unlike Unity, whose
            // sprite keeps both.
            return new Sprite { rect = rect };
        }

        internal static Sprite FromPng(byte[] png)
        {
            Texture2D tex = Texture2D.FromPng(png);
            return Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class GUIStyle
    {
    }

    public static class GUI
    {
        public static int depth;
    }

    public static class GUILayout
    {
        public static void Label(string text)
        {
            Host.GuiLabels.Add(text);
        }

        public static void Label(string text, GUIStyle style)
        {
            Host.GuiLabels.Add(text);
        }
    }

    public sealed class WWW
    {
        public readonly string error;
        readonly byte[] bytes = new byte[0];

        public WWW(string url)
        {
            if (!url.StartsWith("file://"))
            {
                error = "Only file:// addresses can be loaded here";
                return;
            }
            try
            {
                bytes = File.ReadAllBytes(new Uri(url).LocalPath);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public Texture2D texture
        {
            get { return Texture2D.FromPng(bytes); }
        }
    }
}
