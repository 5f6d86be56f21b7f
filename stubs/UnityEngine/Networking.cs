// Stand-in for UnityEngine.Networking: UnityWebRequest (a form post through HttpClient) and the
// parts of UNet that the project's sync script uses: NetworkBehaviour with sync vars and dirty
// bits, NetworkWriter/NetworkReader with UNet's packed uint32 encoding, NetworkServer and a
// NetworkManager, kept across scene loads, whose StartServer makes the server active. There is no
// transport: the server step prints what it would send to clients.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text
        {
            get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        private string url;
        private byte[] body;
        private Dictionary<string, string> headers;

        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        /// <summary>True when the request could not be made (no connection, bad address), as in
        /// Unity; an HTTP error status still counts as a response.</summary>
        public bool isError { get; private set; }

        public string error { get; private set; }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest { url = uri, body = formData.data, headers = formData.headers };
        }

        /// <summary>Done on the main thread, in the frame after the reply arrives.</summary>
        public AsyncOperation Send()
        {
            // Not a scene load: the engine never touches it; startFrame keeps progress at 0.
            var op = new AsyncOperation { startFrame = int.MaxValue };
            Action<Action> post = Engine.PostSinceNow();
            Task.Run(async () =>
            {
                byte[] reply = null;
                string failure = null;
                try
                {
                    var content = new ByteArrayContent(body);
                    content.Headers.TryAddWithoutValidation("Content-Type", headers["Content-Type"]);
                    using (HttpResponseMessage response = await WWW.client.PostAsync(url, content))
                    {
                        reply = await response.Content.ReadAsByteArrayAsync();
                    }
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                post(() =>
                {
                    downloadHandler.data = reply;
                    error = failure;
                    isError = failure != null;
                    op.done = true;
                });
            });
            return op;
        }

        public void Dispose()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        internal uint dirtyBits;

        public bool isServer
        {
            get { return NetworkServer.active; }
        }

        /// <summary>Only a host's own client; the stand-in starts servers only.</summary>
        public bool isClient
        {
            get { return NetworkServer.localClientActive; }
        }

        protected uint syncVarDirtyBits
        {
            get { return dirtyBits; }
        }

        protected bool syncVarHookGuard { get; set; }

        /// <summary>Sets the field and marks its dirty bit, when the value changes.</summary>
        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (!EqualityComparer<T>.Default.Equals(value, fieldValue))
            {
                fieldValue = value;
                dirtyBits |= dirtyBit;
            }
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }

    /// <summary>Packed uint32, as UNet writes it: 1 byte up to 240, 2 up to 2287, 3 up to 67823,
    /// 4 up to 2^24-1, else a 251 marker and 4 bytes, little-endian.</summary>
    public class NetworkWriter
    {
        private readonly MemoryStream stream = new MemoryStream();

        public void WritePackedUInt32(uint value)
        {
            if (value <= 240)
            {
                stream.WriteByte((byte)value);
            }
            else if (value <= 2287)
            {
                stream.WriteByte((byte)((value - 240) / 256 + 241));
                stream.WriteByte((byte)((value - 240) % 256));
            }
            else if (value <= 67823)
            {
                stream.WriteByte(249);
                stream.WriteByte((byte)((value - 2288) / 256));
                stream.WriteByte((byte)((value - 2288) % 256));
            }
            else if (value <= 16777215)
            {
                stream.WriteByte(250);
                WriteLittleEndian(value, 3);
            }
            else
            {
                stream.WriteByte(251);
                WriteLittleEndian(value, 4);
            }
        }

        public byte[] ToArray()
        {
            return stream.ToArray();
        }

        private void WriteLittleEndian(uint value, int count)
        {
            for (int i = 0; i < count; i++)
            {
                stream.WriteByte((byte)(value >> (8 * i)));
            }
        }
    }

    public class NetworkReader
    {
        private readonly byte[] buffer;
        private int position;

        public NetworkReader(byte[] buffer)
        {
            this.buffer = buffer;
        }

        public uint ReadPackedUInt32()
        {
            uint a0 = ReadByte();
            if (a0 <= 240)
            {
                return a0;
            }
            if (a0 <= 248)
            {
                return 240 + 256 * (a0 - 241) + ReadByte();
            }
            if (a0 == 249)
            {
                uint high = ReadByte();
                return 2288 + 256 * high + ReadByte();
            }
            if (a0 == 250)
            {
                return ReadLittleEndian(3);
            }
            if (a0 == 251)
            {
                return ReadLittleEndian(4);
            }
            throw new IndexOutOfRangeException("ReadPackedUInt32: bad first byte " + a0);
        }

        private uint ReadByte()
        {
            if (position >= buffer.Length)
            {
                throw new IndexOutOfRangeException("NetworkReader: read past the end of the buffer");
            }
            return buffer[position++];
        }

        private uint ReadLittleEndian(int count)
        {
            uint value = 0;
            for (int i = 0; i < count; i++)
            {
                value |= ReadByte() << (8 * i);
            }
            return value;
        }
    }

    public sealed class NetworkServer
    {
        internal static NetworkManager runningManager;

        /// <summary>True while the NetworkManager that called StartServer exists (an engine reset
        /// or a destroy ends it).</summary>
        public static bool active
        {
            get { return runningManager != null; }
        }

        /// <summary>No host mode here, so never a local client.</summary>
        public static bool localClientActive
        {
            get { return false; }
        }

        /// <summary>The server step, each frame while active: each NetworkBehaviour with dirty bits
        /// is serialized, printed as "[sync] object: hex" (nothing listens) and its bits cleared.</summary>
        internal static void Update()
        {
            foreach (GameObject go in active ? Engine.objects.ToArray() : new GameObject[0])
            {
                foreach (NetworkBehaviour nb in go.GetComponents<NetworkBehaviour>())
                {
                    if (nb.dirtyBits != 0)
                    {
                        var writer = new NetworkWriter();
                        nb.OnSerialize(writer, false);
                        Debug.Log("[sync] " + nb.name + ": " + Convert.ToHexString(writer.ToArray()));
                        nb.dirtyBits = 0;
                    }
                }
            }
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public int networkPort = 7777;
        public int maxConnections = 4;
        static NetworkManager kept;

        /// <summary>Kept across scene loads (dontDestroyOnLoad, on by default); one that a later
        /// scene brings is destroyed, so the running one stays the only one.</summary>
        void Awake()
        {
            if (kept != null && kept != this)
            {
                Destroy(gameObject);
                return;
            }
            kept = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>Makes NetworkServer active; nothing listens on networkPort.</summary>
        public bool StartServer()
        {
            NetworkServer.runningManager = this;
            Debug.Log("NetworkManager: server started on port " + networkPort + " for " + maxConnections + " connections");
            return true;
        }
    }
}
