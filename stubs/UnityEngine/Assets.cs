// Stand-in for the Unity engine's assets and I/O: textures, text assets, Resources (read from the
// Resources folder beside the program), materials, WWW (real HTTP through HttpClient) and
// PlayerPrefs (kept in a file beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
    }

    public class Texture : Object
    {
        public int width;
        public int height;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        /// <summary>Reads the size from a PNG header; null when the bytes are not a PNG.</summary>
        internal static Texture2D FromPng(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G')
            {
                return null;
            }
            return new Texture2D { width = BigEndian(bytes, 16), height = BigEndian(bytes, 20) };
        }

        static int BigEndian(byte[] b, int at)
        {
            return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string file = Directory.Exists(Path.GetDirectoryName(full))
                ? Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").FirstOrDefault()
                : null;
            if (file == null)
            {
                return null;
            }
            if (typeof(T) == typeof(TextAsset))
            {
                return new TextAsset { name = path, text = File.ReadAllText(file) } as T;
            }
            // Any type other than TextAsset is read as a PNG here, giving a size without pixels,
            // so other asset kinds come back null, unlike Unity, which loads them.
            return Texture2D.FromPng(File.ReadAllBytes(file)) as T;
        }
    }

    /// <summary>A GET, or a POST when a body is given, over real HTTP.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<HttpResponseMessage> request;
        byte[] body;
        string failure;

        public WWW(string url)
        {
            request = client.GetAsync(url);
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var message = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
            foreach (var header in headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            request = client.SendAsync(message);
        }

        public bool isDone { get { return request.IsCompleted; } }
        /// <summary>
        /// Reading bytes, text or error blocks here until the response arrives, whereas Unity's WWW
        /// throws if these are read before isDone.
        /// </summary>
        public byte[] bytes { get { Wait(); return body; } }
        public string text { get { Wait(); return body == null ? null : Encoding.UTF8.GetString(body); } }
        public string error { get { Wait(); return failure; } }
        public Texture2D texture { get { return Texture2D.FromPng(bytes); } }

        internal void Wait()
        {
            if (body != null || failure != null)
            {
                return;
            }
            try
            {
                HttpResponseMessage response = request.GetAwaiter().GetResult();
                body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    failure = (int) response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                failure = ex.Message;
            }
        }

        /// <summary>
        /// Empty in this stub, unlike Unity, where Dispose aborts the download and frees it.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, string> values = Read();

        static Dictionary<string, string> Read()
        {
            return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        public static string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        /// <summary>
        /// Values reach the file only here; unlike Unity, nothing is saved when the program quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        /// <summary>The stand-in's part of a new start: what was saved is read back from the file.</summary>
        public static void Reload()
        {
            values = Read();
        }
    }
}
