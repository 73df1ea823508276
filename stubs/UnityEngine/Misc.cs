// Stand-in for the Unity engine: Camera, Canvas, sprites and materials, Texture2D (real PNG output) and audio that keeps its state.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
    // Orthographic, looking down +z; the view is 2 * orthographicSize high, as wide as the screen's aspect.
    public sealed class Camera : Behaviour {
        public float orthographicSize = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first active camera tagged "MainCamera".
        public static Camera main {
            get {
                foreach (Camera c in Player.cameras)
                    if (!c.destroyed && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 v) {
            Vector3 c = transform.position;
            // The camera's rotation and projection mode are not used: the point is placed as if
            // the camera were orthographic and unrotated. Unity applies the camera's full view and
            // projection matrices.
            return new Vector3(c.x + (v.x * 2 - 1) * orthographicSize * aspect, c.y + (v.y * 2 - 1) * orthographicSize, c.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) {
            return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 w) {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width,
                               ((w.y - c.y) / orthographicSize + 1) / 2 * Screen.height, w.z - c.z);
        }
    }

    public sealed class Canvas : Behaviour {
        public Camera worldCamera;
    }

    public class Renderer : Component {
        public Material material;
        public int sortingOrder;
    }

    public sealed class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class Sprite : Object {
        internal Texture2D texture;
        internal Rect rect;
        internal Vector2 pivot;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public sealed class Shader : Object {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        Shader() { }

        public static Shader Find(string name) {
            // Any name gives a shader here, made the first time the name is asked for and reused
            // after that. Unity's Shader.Find returns null for a shader it cannot find.
            if (!known.TryGetValue(name, out Shader s)) known[name] = s = new Shader { name = name };
            return s;
        }
    }

    public sealed class Material : Object {
        internal readonly Shader shader;
        public Color color = Color.white;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; }

        public void SetFloat(string property, float value) { floats[property] = value; }
    }

    // No screen is rendered: ReadPixels takes a blank (opaque black) screen.
    public sealed class Texture2D : Object {
        public readonly int width, height;
        readonly Color[] pixels;

        public Texture2D(int width, int height) {
            this.width = Math.Max(1, width);
            this.height = Math.Max(1, height);
            pixels = new Color[this.width * this.height];
        }

        public void ReadPixels(Rect source, int destX, int destY) {
            // Only the size of source is used, not its x and y, and every pixel written is black.
            // Unity copies the given rectangle of the active render target.
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) {
                    int tx = destX + x, ty = destY + y;
                    if (tx >= 0 && ty >= 0 && tx < width && ty < height) pixels[ty * width + tx] = Color.black;
                }
        }

        // Pixels live on the CPU only; nothing to upload.
        public void Apply() { }

        // RGBA, 8 bits a channel; rows from the top, while the texture's row 0 is the bottom.
        public byte[] EncodeToPNG() {
            var raw = new byte[height * (width * 4 + 1)];
            int k = 0;
            for (int y = height - 1; y >= 0; y--) {
                raw[k++] = 0;
                for (int x = 0; x < width; x++) {
                    Color c = pixels[y * width + x];
                    raw[k++] = Byte(c.r); raw[k++] = Byte(c.g); raw[k++] = Byte(c.b); raw[k++] = Byte(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var head = new byte[13];
            BigEndian(head, 0, (uint)width);
            BigEndian(head, 4, (uint)height);
            head[8] = 8;
            head[9] = 6;
            Chunk(png, "IHDR", head);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte Byte(float f) { return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f); }

        static void BigEndian(byte[] b, int at, uint v) {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data) {
            var buf = new byte[data.Length + 12];
            BigEndian(buf, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            data.CopyTo(buf, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++) {
                crc ^= buf[i];
                for (int j = 0; j < 8; j++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(buf, 8 + data.Length, ~crc);
            s.Write(buf, 0, buf.Length);
        }
    }

    // A placeholder clip: it has a length, no samples.
    public sealed class AudioClip : Object {
        public float length { get; private set; }

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            // The channels and stream arguments are ignored here. In Unity, channels is kept on
            // the clip, and stream marks a clip whose samples come from a read callback.
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    // No sound: keeps its settings and play state, and a clip that is not looped ends after its length.
    public sealed class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, panStereo;
        public bool loop;
        float time;
        bool playing, paused;
        AudioClip current;

        public bool isPlaying { get { return playing && !paused; } }

        public void Play() {
            if (clip is null) return;
            // After Pause, Play goes on from where the same clip stopped.
            if (!paused || !ReferenceEquals(current, clip)) time = 0;
            current = clip;
            playing = true;
            paused = false;
        }

        public void Pause() { if (playing) paused = true; }

        public void UnPause() { paused = false; }

        public void Stop() {
            playing = paused = false;
            time = 0;
        }

        internal void Advance(float dt) {
            if (!isPlaying || !isActiveAndEnabled) return;
            time += dt * Math.Abs(pitch);
            if (clip is null || clip.destroyed) Stop();
            else if (time >= clip.length) {
                if (loop) time = clip.length > 0 ? time % clip.length : 0;
                else Stop();
            }
        }
    }
}
