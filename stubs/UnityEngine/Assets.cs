// Stand-in for UnityEngine (the Unity engine): assets. Art is not here: a sprite, texture or clip that the
// host did not provide is a blank placeholder. Texture2D keeps real pixels (the AR colouring reads them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public class TextAsset : Object
    {
        private readonly string _text;
        public TextAsset(string text) { _text = text; }
        public string text { get { return _text; } }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(_text); } }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public Sprite() : this(new Texture2D(1, 1)) { }

        private Sprite(Texture2D texture)
        {
            this.texture = texture;
            rect = new Rect(0, 0, texture.width, texture.height);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite(texture) { rect = rect };
        }

        /// <summary>A blank placeholder for art that is not here.</summary>
        public static Sprite Blank(string name) { return new Sprite { name = name }; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        private void Resize(int w, int h)
        {
            base.width = w;
            base.height = h;
            _pixels = new Color[Math.Max(0, w * h)];
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped to the edge pixel in this stub, whereas
            // Unity clamps or repeats them according to the texture's wrap mode, which is Repeat
            // by default.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return _pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            _pixels[y * width + x] = color;
        }

        /// <summary>Colour at normalised coordinates, blended from the four nearest pixels.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            float fx = x - x0, fy = y - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(a, b, fy);
        }

        /// <summary>Copies pixels of the active render texture (or the screen, blank) into this texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, rt == null ? Color.clear : rt.GetPixel((int)source.x + x, (int)source.y + y));
        }

        /// <summary>
        /// Does nothing here: reads come straight from the pixel array, whereas Unity's Apply
        /// uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1 }

    public class RenderTexture : Texture
    {
        private readonly Texture2D _content;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            base.width = width;
            base.height = height;
            _content = new Texture2D(width, height);
        }

        public static RenderTexture active { get; set; }

        public bool Create() { return true; }

        public void Release() { }

        /// <summary>What a camera rendered into this texture (host API: the host draws the camera picture).</summary>
        public Texture2D Content { get { return _content; } }

        internal Color GetPixel(int x, int y) { return _content.GetPixel(x, y); }
    }

    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;
        public bool LoadAudioData() { loadState = AudioDataLoadState.Loaded; return true; }
        public bool UnloadAudioData() { loadState = AudioDataLoadState.Unloaded; return true; }

        /// <summary>A blank placeholder for a sound that is not here.</summary>
        public static AudioClip Blank(string name) { return new AudioClip { name = name }; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with that name, whereas Unity returns null when it cannot
        /// find the shader.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; foreach (var p in source._textures) _textures[p.Key] = p.Value; }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetTexture(string name, Texture value) { _textures[name] = value; }
        public Texture GetTexture(string name) { return _textures.TryGetValue(name, out Texture t) ? t : null; }
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        /// <summary>Host API: an asset bundle holding the given assets.</summary>
        public AssetBundle(string name, params Object[] assets)
        {
            this.name = name;
            foreach (Object a in assets) _assets[a.name] = a;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (_assets.TryGetValue(name, out Object a) && a is T t) return t;
            // A missing sprite comes back as a blank placeholder in this stub, whereas Unity's
            // LoadAsset returns null for any asset the bundle lacks.
            if (typeof(T) == typeof(Sprite)) return (T)(Object)Sprite.Blank(name);
            return null;
        }

        /// <summary>
        /// Ignores the argument and only marks the bundle destroyed; the assets already handed out
        /// are left untouched.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public static class Caching
    {
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
        public static bool CleanCache() { return true; }
    }
}
