// Stand-in for Unity's media and asset types (AudioClip, AudioSource, AudioListener, Microphone,
// Texture, Texture2D, Sprite, Material, Animator, Renderer, MeshFilter, Collider, MeshCollider)
// and its web and network helpers (WWW, WWWForm, Network.player). Nothing is rendered or heard:
// clips and textures keep what their file headers say, an AudioSource plays on the game clock,
// the microphone records silence, and WWW downloads with HttpClient or reads from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Samples as floats in -1..1, interleaved across channels. WAV data is decoded when
    /// first read; Ogg Vorbis is not decoded, so its samples are silent.</summary>
    public sealed class AudioClip : Object
    {
        private readonly int samplesValue;
        private readonly int channelsValue;
        private readonly int frequencyValue;
        private float[] data;
        private byte[] pcm;
        private int pcmOffset;
        private int bitsPerSample;
        private bool pcmIsFloat;

        internal AudioClip(string name, int samples, int channels, int frequency, float[] data)
        {
            this.name = name;
            samplesValue = samples;
            channelsValue = channels;
            frequencyValue = frequency;
            this.data = data;
        }

        public int samples
        {
            get { return samplesValue; }
        }

        public int channels
        {
            get { return channelsValue; }
        }

        public int frequency
        {
            get { return frequencyValue; }
        }

        /// <summary>Seconds.</summary>
        public float length
        {
            get { return frequencyValue > 0 ? (float)samplesValue / frequencyValue : 0f; }
        }

        /// <summary>A silent clip of that many sample frames.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // The stream flag is ignored, so the clip always holds a zeroed buffer of all its
            // samples. In Unity, a streamed clip gets its data through a reader callback.
            return new AudioClip(name, lengthSamples, channels, frequency, null);
        }

        /// <summary>Fills data from sample frame offsetSamples on; like Unity, the read wraps
        /// round to the start of the clip.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            float[] all = Samples();
            if (all.Length == 0)
            {
                return false;
            }
            int start = offsetSamples * channelsValue;
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = all[(start + i) % all.Length];
            }
            return true;
        }

        /// <summary>Writes data from sample frame offsetSamples on, wrapping as GetData does.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            float[] all = Samples();
            if (all.Length == 0)
            {
                return false;
            }
            int start = offsetSamples * channelsValue;
            for (int i = 0; i < data.Length; i++)
            {
                all[(start + i) % all.Length] = data[i];
            }
            return true;
        }

        private float[] Samples()
        {
            if (data == null)
            {
                data = new float[samplesValue * channelsValue];
                if (pcm != null)
                {
                    int step = bitsPerSample / 8;
                    for (int i = 0; i < data.Length; i++)
                    {
                        data[i] = DecodeSample(pcm, pcmOffset + i * step);
                    }
                    pcm = null;
                }
            }
            return data;
        }

        private float DecodeSample(byte[] b, int at)
        {
            switch (bitsPerSample)
            {
                case 8:
                    return (b[at] - 128) / 128f;
                case 16:
                    return BitConverter.ToInt16(b, at) / 32768f;
                case 24:
                    return ((b[at] << 8 | b[at + 1] << 16 | b[at + 2] << 24) >> 8) / 8388608f;
                default:
                    return pcmIsFloat ? BitConverter.ToSingle(b, at) : BitConverter.ToInt32(b, at) / 2147483648f;
            }
        }

        /// <summary>Reads a WAV (PCM 8/16/24/32-bit or 32-bit float) or an Ogg Vorbis file. Anything
        /// else gives an empty clip, as Unity does for data it cannot read.</summary>
        internal static AudioClip FromBytes(byte[] bytes)
        {
            AudioClip clip = null;
            if (bytes != null && bytes.Length >= 12 && Ascii(bytes, 0, 4) == "RIFF" && Ascii(bytes, 8, 4) == "WAVE")
            {
                clip = FromWav(bytes);
            }
            else if (bytes != null && bytes.Length >= 27 && Ascii(bytes, 0, 4) == "OggS")
            {
                clip = FromOgg(bytes);
            }
            if (clip == null)
            {
                Debug.LogWarning("AudioClip: the data is neither a readable WAV nor an Ogg Vorbis file");
                clip = new AudioClip("", 0, 1, 44100, new float[0]);
            }
            return clip;
        }

        private static AudioClip FromWav(byte[] b)
        {
            int format = 0;
            int channels = 0;
            int rate = 0;
            int bits = 0;
            int at = 12;
            while (at + 8 <= b.Length)
            {
                string id = Ascii(b, at, 4);
                int size = BitConverter.ToInt32(b, at + 4);
                int body = at + 8;
                if (id == "fmt " && body + 16 <= b.Length)
                {
                    format = BitConverter.ToUInt16(b, body);
                    channels = BitConverter.ToUInt16(b, body + 2);
                    rate = BitConverter.ToInt32(b, body + 4);
                    bits = BitConverter.ToUInt16(b, body + 14);
                    if (format == 0xFFFE && size >= 26 && body + 26 <= b.Length)
                    {
                        // WAVE_FORMAT_EXTENSIBLE: the real format is the start of the sub-format GUID.
                        format = BitConverter.ToUInt16(b, body + 24);
                    }
                }
                else if (id == "data")
                {
                    bool known = (format == 1 && (bits == 8 || bits == 16 || bits == 24 || bits == 32)) || (format == 3 && bits == 32);
                    if (!known || channels == 0)
                    {
                        return null;
                    }
                    // Some writers leave the size at 0 or -1 while streaming: take what is there.
                    int available = b.Length - body;
                    int length = size <= 0 || size > available ? available : size;
                    int frames = length / (channels * bits / 8);
                    var clip = new AudioClip("", frames, channels, rate, null);
                    clip.pcm = b;
                    clip.pcmOffset = body;
                    clip.bitsPerSample = bits;
                    clip.pcmIsFloat = format == 3;
                    return clip;
                }
                if (size < 0)
                {
                    return null;
                }
                at = body + size + (size & 1);
            }
            return null;
        }

        /// <summary>Channels and rate from the Vorbis identification header on the first page;
        /// the sample count is the granule position of the stream's last page.</summary>
        private static AudioClip FromOgg(byte[] b)
        {
            int segments = b[26];
            int packet = 27 + segments;
            if (packet + 16 > b.Length || b[packet] != 1 || Ascii(b, packet + 1, 6) != "vorbis")
            {
                return null;
            }
            int channels = b[packet + 11];
            int rate = BitConverter.ToInt32(b, packet + 12);
            int serial = BitConverter.ToInt32(b, 14);
            long last = 0;
            int at = 0;
            while (at + 27 <= b.Length && Ascii(b, at, 4) == "OggS")
            {
                int count = b[at + 26];
                if (at + 27 + count > b.Length)
                {
                    break;
                }
                int body = 0;
                for (int i = 0; i < count; i++)
                {
                    body += b[at + 27 + i];
                }
                long granule = BitConverter.ToInt64(b, at + 6);
                if (BitConverter.ToInt32(b, at + 14) == serial && granule > 0)
                {
                    last = granule;
                }
                at += 27 + count + body;
            }
            return new AudioClip("", (int)Math.Min(last, int.MaxValue), channels, rate, null);
        }

        private static string Ascii(byte[] b, int at, int count)
        {
            return at + count <= b.Length ? Encoding.ASCII.GetString(b, at, count) : string.Empty;
        }
    }

    /// <summary>Plays on the game clock: isPlaying until the clip's length has passed, time is the
    /// position in seconds. Play after Pause resumes; otherwise it starts from the beginning.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip clipValue;
        private bool playing;
        private bool paused;
        private float startedAt;
        private float startPosition;
        private float pausedPosition;
        private float oneShotUntil;

        public AudioClip clip
        {
            get { return clipValue; }
            set
            {
                playing = false;
                paused = false;
                clipValue = value;
            }
        }

        public bool isPlaying
        {
            get { return Position() >= 0f || Time.time < oneShotUntil; }
        }

        public float time
        {
            get
            {
                if (paused)
                {
                    return pausedPosition;
                }
                float position = Position();
                return position < 0f ? 0f : position;
            }
            set
            {
                if (paused)
                {
                    pausedPosition = value;
                }
                else if (playing)
                {
                    startPosition = value;
                    startedAt = Time.time;
                }
            }
        }

        public void Play()
        {
            if (clipValue == null)
            {
                Debug.LogWarning("AudioSource.Play: no clip on " + name);
                return;
            }
            startPosition = paused ? pausedPosition : 0f;
            startedAt = Time.time;
            playing = true;
            paused = false;
        }

        public void Pause()
        {
            if (Position() >= 0f)
            {
                pausedPosition = Position();
                paused = true;
            }
            playing = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            oneShotUntil = 0f;
        }

        /// <summary>The clip last given to PlayOneShot (for tests).</summary>
        public AudioClip oneShot { get; private set; }

        /// <summary>Plays a clip over whatever is playing, leaving clip and time alone.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                oneShot = clip;
                oneShotUntil = Math.Max(oneShotUntil, Time.time + clip.length);
            }
        }

        /// <summary>The position while playing, or -1 when not playing (also once the clip has
        /// ended).</summary>
        private float Position()
        {
            if (!playing || clipValue == null)
            {
                return -1f;
            }
            float position = startPosition + (Time.time - startedAt);
            if (position >= clipValue.length)
            {
                playing = false;
                return -1f;
            }
            return position;
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }

    /// <summary>One device that records silence: Start gives a silent clip of the asked length and
    /// frequency; a recording that does not loop ends when that length has passed. The setting
    /// MICROPHONE=none gives no device.</summary>
    public sealed class Microphone
    {
        private const string Device = "Microphone (stand-in)";
        private static bool recording;
        private static bool looping;
        private static float startedAt;
        private static float seconds;

        public static string[] devices
        {
            get { return Environment.GetEnvironmentVariable("MICROPHONE") == "none" ? new string[0] : new[] { Device }; }
        }

        /// <summary>deviceName null or empty means the default (the only) device.</summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (!IsDevice(deviceName))
            {
                Debug.LogError("Microphone.Start: no device named " + deviceName);
                return null;
            }
            recording = true;
            looping = loop;
            startedAt = Time.time;
            seconds = lengthSec;
            int frames = Math.Max(0, lengthSec) * frequency;
            return new AudioClip("Microphone", frames, 1, frequency, new float[frames]);
        }

        public static bool IsRecording(string deviceName)
        {
            // A clock that went back means the engine was reset since Start.
            if (recording && (Time.time < startedAt || (!looping && Time.time >= startedAt + seconds)))
            {
                recording = false;
            }
            return IsDevice(deviceName) && recording;
        }

        public static void End(string deviceName)
        {
            if (IsDevice(deviceName))
            {
                recording = false;
            }
        }

        private static bool IsDevice(string deviceName)
        {
            return devices.Length > 0 && (string.IsNullOrEmpty(deviceName) || deviceName == Device);
        }
    }

    public class Texture : Object
    {
        protected Texture()
        {
        }

        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>Keeps the size and, when made from an image file, its bytes; no pixels.</summary>
    public sealed class Texture2D : Texture
    {
        private readonly byte[] png;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Reads the size from a PNG (IHDR) or a JPEG (SOFn marker). Data that is
        /// neither gives an 8x8 texture, like Unity's question-mark image.</summary>
        internal Texture2D(byte[] bytes)
        {
            width = 8;
            height = 8;
            if (bytes == null)
            {
                return;
            }
            if (IsPng(bytes))
            {
                width = BigEndian(bytes, 16, 4);
                height = BigEndian(bytes, 20, 4);
                png = bytes;
            }
            else if (bytes.Length > 3 && bytes[0] == 0xFF && bytes[1] == 0xD8)
            {
                ReadJpegSize(bytes);
            }
        }

        /// <summary>The PNG it was made from, or a blank PNG of its size.</summary>
        public byte[] EncodeToPNG()
        {
            // Unity encodes the texture's current pixels into a newly written PNG. This stub hands
            // back a copy of the file it was loaded from, and a blank image for a JPEG, a made
            // texture or unreadable data.
            return png != null ? (byte[])png.Clone() : BlankPng(width, height);
        }

        private static bool IsPng(byte[] b)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            return b.Length >= 24 && b.Take(8).SequenceEqual(signature) && Encoding.ASCII.GetString(b, 12, 4) == "IHDR";
        }

        private void ReadJpegSize(byte[] b)
        {
            int at = 2;
            while (at + 4 <= b.Length)
            {
                if (b[at] != 0xFF)
                {
                    return;
                }
                int marker = b[at + 1];
                if (marker == 0xFF)
                {
                    at++;
                    continue;
                }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    at += 2;
                    continue;
                }
                int length = BigEndian(b, at + 2, 2);
                bool frame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (frame && at + 9 <= b.Length)
                {
                    height = BigEndian(b, at + 5, 2);
                    width = BigEndian(b, at + 7, 2);
                    return;
                }
                if (marker == 0xDA || marker == 0xD9)
                {
                    return;
                }
                at += 2 + length;
            }
        }

        private static int BigEndian(byte[] b, int at, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | b[at + i];
            }
            return value;
        }

        /// <summary>A fully transparent RGBA PNG of the given size.</summary>
        internal static byte[] BlankPng(int width, int height)
        {
            width = Math.Max(1, width);
            height = Math.Max(1, height);
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                // Each row: filter type 0, then 4 zero bytes per pixel.
                byte[] row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            var header = new MemoryStream();
            WriteBigEndian(header, width);
            WriteBigEndian(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            var file = new MemoryStream();
            file.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            WriteChunk(file, "IHDR", header.ToArray());
            WriteChunk(file, "IDAT", pixels.ToArray());
            WriteChunk(file, "IEND", new byte[0]);
            return file.ToArray();
        }

        private static void WriteChunk(Stream s, string type, byte[] body)
        {
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            WriteBigEndian(s, body.Length);
            s.Write(typeBytes, 0, 4);
            s.Write(body, 0, body.Length);
            WriteBigEndian(s, (int)Crc32(typeBytes.Concat(body)));
        }

        private static void WriteBigEndian(Stream s, int value)
        {
            s.WriteByte((byte)(value >> 24));
            s.WriteByte((byte)(value >> 16));
            s.WriteByte((byte)(value >> 8));
            s.WriteByte((byte)value);
        }

        private static uint Crc32(IEnumerable<byte> bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }

    public sealed class Sprite : Object
    {
        private Texture2D textureValue;

        public Texture2D texture
        {
            get { return textureValue; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // The rect, pivot and pixelsPerUnit are dropped. Unity's Sprite keeps them as
            // properties, while this one keeps only the texture.
            return new Sprite { textureValue = texture };
        }
    }

    public class Material : Object
    {
    }

    /// <summary>Plays no animation; records the last state asked for and the bool parameters.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>The state name last given to Play (for tests).</summary>
        public string state { get; private set; }

        public void Play(string stateName)
        {
            state = stateName;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }
    }

    /// <summary>Bounds centred on the object's position; the scene sets the size.</summary>
    public class Renderer : Component
    {
        [SerializeField]
        private Vector3 size;

        public Bounds bounds
        {
            // Unity's Renderer.bounds is the world box of the drawn mesh, so it follows scale and
            // rotation. Here the size is fixed by the scene, and only the position moves the box.
            get { return new Bounds(transform.position, size); }
        }
    }

    public sealed class MeshFilter : Component
    {
    }

    /// <summary>A box of the scene's size centred on the object's position.</summary>
    public class Collider : Component
    {
        [SerializeField]
        private Vector3 size;

        public Bounds bounds
        {
            // As with Renderer, the box keeps the scene's size whatever the transform's scale or
            // rotation, and Physics.Raycast tests this box in place of the collider's shape.
            get { return new Bounds(transform.position, size); }
        }
    }

    public class MeshCollider : Collider
    {
    }

    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        /// <summary>The fields as application/x-www-form-urlencoded bytes.</summary>
        public byte[] data
        {
            get
            {
                string body = string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value ?? "")));
                return Encoding.UTF8.GetBytes(body);
            }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    /// <summary>http(s) through HttpClient on another thread, finishing on the main thread in a
    /// later frame; file:// URLs and plain paths are read from disk at once.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        internal static readonly HttpClient client = new HttpClient();

        private readonly string urlValue;
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private bool done;
        private byte[] data;
        private string errorValue;
        private long received;
        private long total;
        private AudioClip audioClip;
        private Texture2D textureValue;

        public WWW(string url) : this(url, null, new Dictionary<string, string>())
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        /// <summary>Posts postData when it is given, else gets.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            urlValue = url;
            if (IsHttp(url))
            {
                Action<Action> post = Engine.PostSinceNow();
                Task.Run(() => Download(url, postData, headers ?? new Dictionary<string, string>(), post));
            }
            else
            {
                string path = LocalPath(url);
                if (File.Exists(path))
                {
                    data = File.ReadAllBytes(path);
                }
                else
                {
                    errorValue = "Couldn't open file " + path;
                }
                done = true;
            }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            get
            {
                if (done)
                {
                    return 1f;
                }
                return total > 0 ? Math.Min(1f, (float)received / total) : 0f;
            }
        }

        /// <summary>Null when the request succeeded.</summary>
        public string error
        {
            get { return errorValue; }
        }

        public string url
        {
            get { return urlValue; }
        }

        public byte[] bytes
        {
            get { return data ?? new byte[0]; }
        }

        public string text
        {
            get { return data == null ? string.Empty : Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
        }

        public Texture2D texture
        {
            get
            {
                if (textureValue == null)
                {
                    textureValue = new Texture2D(data) { name = FileName() };
                }
                return textureValue;
            }
        }

        /// <summary>A clip with the channels, frequency and length that the WAV or Ogg headers give.</summary>
        public AudioClip GetAudioClip()
        {
            if (audioClip == null)
            {
                audioClip = AudioClip.FromBytes(data);
                audioClip.name = FileName();
            }
            return audioClip;
        }

        public void Dispose()
        {
            cancel.Cancel();
        }

        private async Task Download(string url, byte[] postData, Dictionary<string, string> headers, Action<Action> post)
        {
            byte[] body = null;
            string failure = null;
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null)
                        {
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                {
                    total = response.Content.Headers.ContentLength ?? 0;
                    var into = new MemoryStream();
                    using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token))
                    {
                        byte[] buffer = new byte[16384];
                        int n;
                        while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                        {
                            into.Write(buffer, 0, n);
                            received += n;
                        }
                    }
                    body = into.ToArray();
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e is OperationCanceledException ? "Aborted" : e.Message;
            }
            post(() =>
            {
                data = body;
                errorValue = failure;
                done = true;
            });
        }

        private string FileName()
        {
            Uri uri;
            string path = IsHttp(urlValue) && Uri.TryCreate(urlValue, UriKind.Absolute, out uri) ? uri.AbsolutePath : LocalPath(urlValue);
            return Path.GetFileNameWithoutExtension(path);
        }

        internal static bool IsHttp(string url)
        {
            return url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>"file:///a/b" and "file:////a/b" (how the project writes them) give "/a/b";
        /// "file:///C:/a" gives "C:/a"; anything else is a path already.</summary>
        internal static string LocalPath(string url)
        {
            if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                return url;
            }
            string path = Uri.UnescapeDataString(url.Substring(7));
            while (path.StartsWith("//"))
            {
                path = path.Substring(1);
            }
            if (path.Length > 2 && path[0] == '/' && path[2] == ':')
            {
                path = path.Substring(1);
            }
            // Unity's persistentDataPath is absolute; a host that set a relative one still finds
            // its files.
            if (!File.Exists(path) && path.StartsWith("/") && File.Exists(path.Substring(1)))
            {
                path = path.Substring(1);
            }
            return path;
        }
    }

    public struct NetworkPlayer
    {
        private readonly string address;

        internal NetworkPlayer(string address)
        {
            this.address = address;
        }

        public string ipAddress
        {
            get { return address; }
        }
    }

    public class Network
    {
        /// <summary>This machine: its first non-loopback IPv4 address, else 127.0.0.1.</summary>
        public static NetworkPlayer player
        {
            get
            {
                try
                {
                    foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                        {
                            continue;
                        }
                        foreach (UnicastIPAddressInformation a in nic.GetIPProperties().UnicastAddresses)
                        {
                            if (a.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a.Address))
                            {
                                return new NetworkPlayer(a.Address.ToString());
                            }
                        }
                    }
                }
                catch (NetworkInformationException)
                {
                }
                return new NetworkPlayer("127.0.0.1");
            }
        }
    }
}
