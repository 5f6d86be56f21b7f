// Stands in for the lesson server the app posts to (accounts, verification codes, kids, trend posts,
// recordings, the course catalogue) and the files it hands out. Everything is kept in memory; this is
// a plain stand-in, not the real service. Paid courses answer locked unless a test's own call marks them bought.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public sealed class LessonServer : IDisposable
    {
        private sealed class Account
        {
            public string Tel;
            public string Password;
            public string OpenId;
            public List<JObject> Kids = new List<JObject>();
        }

        private readonly object gate = new object();
        private readonly HttpListener listener = new HttpListener();
        private readonly List<Account> accounts = new List<Account>();
        private readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        private readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        private readonly Dictionary<string, List<Dictionary<string, string>>> posts =
            new Dictionary<string, List<Dictionary<string, string>>>();
        private readonly Dictionary<string, List<Dictionary<string, byte[]>>> uploads =
            new Dictionary<string, List<Dictionary<string, byte[]>>>();
        private readonly Dictionary<string, byte[]> avatars = new Dictionary<string, byte[]>();
        private readonly HashSet<string> bought = new HashSet<string>();
        private readonly Random random = new Random();
        private int nextKid = 1;

        // The courses by ctid: its name and the prefix of its files; each has one volume of two
        // lessons, the first free and the second paid.
        private static readonly string[][] catalogue =
        {
            new[] { "1", "尤克里里", "ykll" },
            new[] { "2", "非洲鼓", "fzg" },
            new[] { "3", "手风琴", "sfq" },
            new[] { "4", "儿歌弹唱", "gomp4" }
        };

        public string Url { get; private set; }

        /// <summary>The files the server hands out under "files/" (course files, audio, covers,
        /// avatars): stubs/Server/files, copied beside the build.</summary>
        public static string FilesDir
        {
            get { return Path.Combine(AppContext.BaseDirectory, "files"); }
        }

        private LessonServer(string url)
        {
            Url = url;
            Account seeded = new Account { Tel = "13800000000", Password = "123456" };
            AddKid(seeded, "小明", "1", "1420070400");
            AddKid(seeded, "小红", "2", "1451606400");
            accounts.Add(seeded);
        }

        public static LessonServer Start()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            LessonServer server = new LessonServer("http://127.0.0.1:" + port + "/");
            server.listener.Prefixes.Add(server.Url);
            server.listener.Start();
            Thread thread = new Thread(server.Loop) { IsBackground = true, Name = "LessonServer" };
            thread.Start();
            return server;
        }

        public void Dispose()
        {
            listener.Close();
        }

        public string LastCode(string tel)
        {
            lock (gate)
            {
                string code;
                return tel != null && codes.TryGetValue(tel, out code) ? code : null;
            }
        }

        public List<Dictionary<string, string>> Posts(string path)
        {
            lock (gate)
            {
                List<Dictionary<string, string>> list;
                if (!posts.TryGetValue(path, out list))
                {
                    return new List<Dictionary<string, string>>();
                }
                return list.Select(fields => new Dictionary<string, string>(fields)).ToList();
            }
        }

        /// <summary>The files posted as multipart parts to path, by field name.</summary>
        public List<Dictionary<string, byte[]>> Uploads(string path)
        {
            lock (gate)
            {
                List<Dictionary<string, byte[]>> list;
                return uploads.TryGetValue(path, out list) ? new List<Dictionary<string, byte[]>>(list) : new List<Dictionary<string, byte[]>>();
            }
        }

        /// <summary>A purchase made outside the app (the course's file name).</summary>
        public void MarkBought(string fileName)
        {
            lock (gate)
            {
                bought.Add(fileName);
            }
        }

        public List<string> KidNames(string tel)
        {
            lock (gate)
            {
                Account account = accounts.Find(a => a.Tel != null && a.Tel == tel);
                return account == null ? new List<string>() : account.Kids.ConvertAll(kid => (string)kid["name"]);
            }
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                MemoryStream raw = new MemoryStream();
                context.Request.InputStream.CopyTo(raw);
                Dictionary<string, string> fields = new Dictionary<string, string>();
                Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
                Match boundary = Regex.Match(context.Request.ContentType ?? "", "multipart/form-data;.*boundary=\"?([^\";]+)");
                if (boundary.Success)
                {
                    ParseMultipart(raw.ToArray(), boundary.Groups[1].Value, fields, files);
                }
                else
                {
                    NameValueCollection parsed = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(raw.ToArray()), Encoding.UTF8);
                    foreach (string key in parsed.AllKeys)
                    {
                        if (key != null)
                        {
                            fields[key] = parsed[key];
                        }
                    }
                }
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'));
                if (path.StartsWith("files/", StringComparison.Ordinal))
                {
                    string file = Path.Combine(FilesDir, Path.GetFileName(path));
                    ServeFile(File.Exists(file) ? File.ReadAllBytes(file) : null, response);
                    return;
                }
                if (path.StartsWith("avatars/", StringComparison.Ordinal))
                {
                    byte[] avatar;
                    lock (gate)
                    {
                        avatars.TryGetValue(path, out avatar);
                    }
                    ServeFile(avatar, response);
                    return;
                }

                JToken reply;
                lock (gate)
                {
                    if (!posts.ContainsKey(path))
                    {
                        posts[path] = new List<Dictionary<string, string>>();
                    }
                    posts[path].Add(fields);
                    if (!uploads.ContainsKey(path))
                    {
                        uploads[path] = new List<Dictionary<string, byte[]>>();
                    }
                    uploads[path].Add(files);
                    reply = Handle(path, fields, files);
                }

                if (reply == null)
                {
                    response.StatusCode = 404;
                }
                else
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
                    response.StatusCode = 200;
                    response.ContentType = "application/json; charset=utf-8";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                response.Close();
            }
            catch (Exception e)
            {
                // A dropped connection or a stopped listener; the request is abandoned.
                Console.WriteLine("[server] " + e.Message);
                response.Abort();
            }
        }

        // Text parts become fields, parts with a file name become files.
        private static void ParseMultipart(byte[] body, string boundary, Dictionary<string, string> fields, Dictionary<string, byte[]> files)
        {
            foreach (string part in Encoding.Latin1.GetString(body).Split("--" + boundary))
            {
                int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                Match name = split < 0 ? Match.Empty : Regex.Match(part.Substring(0, split), "; name=\"?([^\";\r\n]+)");
                if (!name.Success || part.Length < split + 6)
                {
                    continue;
                }
                byte[] value = Encoding.Latin1.GetBytes(part.Substring(split + 4, part.Length - split - 6));
                if (part.Substring(0, split).Contains("filename"))
                {
                    files[name.Groups[1].Value] = value;
                }
                else
                {
                    fields[name.Groups[1].Value] = Encoding.UTF8.GetString(value);
                }
            }
        }

        private static void ServeFile(byte[] bytes, HttpListenerResponse response)
        {
            if (bytes == null)
            {
                response.StatusCode = 404;
            }
            else
            {
                response.StatusCode = 200;
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            response.Close();
        }

        // Called under the lock; returns the reply, or null for an unknown path.
        private JToken Handle(string path, Dictionary<string, string> f, Dictionary<string, byte[]> files)
        {
            Account account;
            tokens.TryGetValue(Get(f, "access_token") ?? "", out account);
            switch (path)
            {
                case "index.php/Caldalia/Oauth/token":
                {
                    Account match = accounts.Find(a => a.Tel != null && a.Tel == Get(f, "username")
                        && a.Password == Get(f, "password"));
                    return match == null
                        ? Reply(1, "用户名或者密码错误")
                        : Reply(0, "登录成功", "access_token", NewToken(match));
                }
                case "index.php/Caldalia/User/wxLogin":
                {
                    string openid = Get(f, "openid");
                    if (string.IsNullOrEmpty(openid))
                    {
                        return Reply(1, "openid为空");
                    }
                    Account match = accounts.Find(a => a.OpenId == openid);
                    if (match == null)
                    {
                        match = new Account { OpenId = openid }; // a guest: no phone yet
                        accounts.Add(match);
                    }
                    JObject reply = Reply(0, "登录成功", "access_token", NewToken(match));
                    reply["is_guest"] = match.Tel == null ? 1 : 0;
                    return reply;
                }
                case "index.php/Caldalia/Sms/getVcode":
                {
                    string tel = Get(f, "tel");
                    if (string.IsNullOrEmpty(tel))
                    {
                        return Reply(1, "手机号为空");
                    }
                    string code = random.Next(1000, 10000).ToString();
                    codes[tel] = code;
                    Console.WriteLine("[sms] " + tel + ": " + code);
                    return Reply(0, "验证码已发送");
                }
                case "index.php/Caldalia/User/bindTel":
                {
                    string tel = Get(f, "username");
                    if (account == null)
                    {
                        return Reply(1, "token无效");
                    }
                    if (!CodeMatches(tel, Get(f, "vcode")))
                    {
                        return Reply(1, "验证码错误");
                    }
                    Account owner = accounts.Find(a => a.Tel == tel);
                    if (owner != null && owner != account)
                    {
                        // The phone already has an account: the WeChat login moves over to it.
                        owner.OpenId = account.OpenId;
                        owner.Password = Get(f, "password");
                        account.OpenId = null;
                        tokens[Get(f, "access_token")] = owner;
                    }
                    else
                    {
                        account.Tel = tel;
                        account.Password = Get(f, "password");
                    }
                    return Reply(0, "绑定成功");
                }
                case "index.php/Caldalia/User/resetPassword":
                {
                    string tel = Get(f, "username");
                    Account owner = accounts.Find(a => a.Tel != null && a.Tel == tel);
                    if (!CodeMatches(tel, Get(f, "vcode")))
                    {
                        return Reply(1, "验证码错误");
                    }
                    if (owner == null)
                    {
                        return Reply(1, "用户不存在");
                    }
                    owner.Password = Get(f, "new_password");
                    return Reply(0, "密码已重置");
                }
                case "index.php/Caldalia/Kid/newKid":
                {
                    if (account == null)
                    {
                        return Reply(1, "token无效");
                    }
                    if (string.IsNullOrEmpty(Get(f, "name")))
                    {
                        return Reply(1, "名字为空");
                    }
                    AddKid(account, Get(f, "name"), Get(f, "sex") ?? "1", Get(f, "birthday") ?? "0");
                    return Reply(0, "添加成功");
                }
                case "index.php/Dmkid/Kid/editKid":
                {
                    JObject kid = account == null ? null : account.Kids.Find(k => (string)k["kid"] == Get(f, "kid"));
                    if (kid == null)
                    {
                        return Reply(1, "孩子不存在");
                    }
                    kid["name"] = Get(f, "name");
                    kid["sex"] = Get(f, "sex");
                    kid["birthday"] = Get(f, "birthday");
                    byte[] photo;
                    if (files.TryGetValue("photo", out photo))
                    {
                        // A new address for each photo, as the app caches images by address.
                        string avatar = "avatars/" + kid["kid"] + "-" + (avatars.Count + 1) + ".png";
                        avatars[avatar] = photo;
                        kid["avartar_url"] = Url + avatar;
                    }
                    return Reply(0, "修改成功");
                }
                case "index.php/Dmkid/Course/courseLst":
                {
                    string[] course = Array.Find(catalogue, c => c[0] == Get(f, "ctid"));
                    return account == null || course == null ? new JArray() : new JArray(Volume(course));
                }
                case "index.php/Caldalia/Kid/kidLst":
                case "index.php/Dmkid/Kid/kidLst":
                    // A bare array: the app reads it as JsonData[].
                    return account == null ? new JArray() : new JArray(account.Kids.Select(kid => kid.DeepClone()));
                case "index.php/Dmkid/Trend/post":
                    return Reply(0, "ok");
                case "index.php/Dmkid/Audio/upload":
                {
                    // The recording stays in the uploads (Uploads(path)["audio"]).
                    if (account == null)
                    {
                        return Reply(1, "token无效");
                    }
                    byte[] audio;
                    files.TryGetValue("audio", out audio);
                    Console.WriteLine("[upload] " + Get(f, "title") + ": " + (audio == null ? 0 : audio.Length) + " bytes");
                    return Reply(0, "上传成功");
                }
                default:
                    return null;
            }
        }

        private JObject Volume(string[] course)
        {
            JArray lessons = new JArray();
            for (int n = 1; n <= 2; n++)
            {
                string prefix = course[2] + "volume1course" + n;
                string[] audio = Directory.Exists(FilesDir) ? Directory.GetFiles(FilesDir, prefix + "*")
                    .Select(Path.GetFileName).Where(name => name.EndsWith(".OGG") || name.EndsWith(".ogg") || name.EndsWith(".wav")).OrderBy(name => name).ToArray() : new string[0];
                lessons.Add(new JObject
                {
                    ["course_name"] = "第" + n + "课",
                    ["course_status"] = n == 1 ? 1 : bought.Contains(prefix + ".txt") ? 2 : 3,
                    ["course_cover"] = Url + "files/blank.png",
                    ["video_url"] = File.Exists(Path.Combine(FilesDir, prefix + ".mp4")) ? Url + "files/" + prefix + ".mp4" : "",
                    ["file_name"] = prefix + ".txt",
                    ["file_url"] = Url + "files/" + prefix + ".txt",
                    ["audio_url"] = new JArray(audio.Select(name => Url + "files/" + name))
                });
            }
            return new JObject { ["name"] = course[1], ["volume_name"] = "第一册", ["courses"] = lessons };
        }

        private void AddKid(Account account, string name, string sex, string birthday)
        {
            account.Kids.Add(new JObject
            {
                ["kid"] = (nextKid++).ToString(),
                ["name"] = name,
                ["sex"] = sex,
                ["birthday"] = birthday,
                ["avartar_url"] = Url + "files/avatar.png"
            });
        }

        private bool CodeMatches(string tel, string vcode)
        {
            string code;
            return tel != null && vcode != null && codes.TryGetValue(tel, out code) && code == vcode;
        }

        private string NewToken(Account account)
        {
            byte[] bytes = RandomNumberGenerator.GetBytes(16);
            string token = Convert.ToHexString(bytes).ToLowerInvariant();
            tokens[token] = account;
            return token;
        }

        private static string Get(Dictionary<string, string> fields, string key)
        {
            string value;
            return fields.TryGetValue(key, out value) ? value : null;
        }

        private static JObject Reply(int code, string msg, string key = null, string value = null)
        {
            JObject reply = new JObject();
            reply["code"] = code;
            reply["msg"] = msg;
            if (key != null)
            {
                reply[key] = value;
            }
            return reply;
        }
    }
}
