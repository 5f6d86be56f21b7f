using System;
using System.Globalization;
using System.IO;
using Example;
using RENRITIA.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    [CollectionDefinition("engine", DisableParallelization = true)]
    public class EngineCollection { }

    /// <summary>The shared set-up: a reset engine on fresh temporary paths, the example's scenes,
    /// the lesson server stand-in when a test needs it, and the start's own command handler.</summary>
    public static class TestHost
    {
        static Server.LessonServer server;

        public static string Persistent { get; private set; }

        public static void Reset()
        {
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            string root = Path.Combine(Path.GetTempPath(), "lessons-tests", Guid.NewGuid().ToString("N"));
            Persistent = Path.Combine(root, "persistent");
            Scenes.Register();
            Engine.Reset(Path.Combine(root, "Assets"), Persistent);
            ResetStatics(typeof(Default_C));
            ResetStatics(typeof(UserData));
            ResetStatics(typeof(Global));
            // The Bluetooth manager is a plain singleton that outlives scenes, as in the app.
            typeof(RENRITIA.Framwork.ISingleton<BlueToothMgr>).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>Reset, with the example's Assets folder as dataPath (its Resources clips).</summary>
        public static void ResetWithExampleAssets()
        {
            Reset();
            Engine.Reset(ExampleAssets(), Persistent);
        }

        /// <summary>The example's Assets folder.</summary>
        public static string ExampleAssets()
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "example", "Assets")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\'));
            }
            return Path.Combine(dir, "example", "Assets");
        }

        static readonly System.Collections.Generic.Dictionary<System.Reflection.FieldInfo, object> starting =
            new System.Collections.Generic.Dictionary<System.Reflection.FieldInfo, object>();

        /// <summary>Gives a class's static fields their starting values again (the runtime runs a
        /// type initializer once, so they are kept from the first reset; a list starts empty).</summary>
        static void ResetStatics(Type type)
        {
            foreach (var field in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
            {
                if (!starting.ContainsKey(field))
                {
                    starting[field] = field.GetValue(null);
                }
                object value = starting[field];
                field.SetValue(null, value is System.Collections.IList list && !list.IsFixedSize ? Activator.CreateInstance(list.GetType()) : value);
            }
        }

        /// <summary>A fresh lesson server stand-in, pointed at by Default_C.url.</summary>
        public static Server.LessonServer Server()
        {
            server?.Dispose();
            server = global::Server.LessonServer.Start();
            Default_C.url = server.Url;
            return server;
        }

        /// <summary>Keeps the stored prefs and files but starts over, as a second start does.</summary>
        public static void Restart(string scene)
        {
            Engine.Reset(Application.dataPath, Persistent);
            string url = Default_C.url;
            ResetStatics(typeof(Default_C));
            Default_C.url = url;
            Load(scene);
        }

        public static void Load(string scene)
        {
            SceneManager.LoadScene(scene);
            Engine.Frame();
            Engine.Frame();
        }

        /// <summary>Runs frames of 1/45 s for that much game time, without waiting.</summary>
        public static void Advance(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 0.0001f)
            {
                Engine.Frame();
            }
        }

        /// <summary>Runs the game at real-time pace until the server's reply has come (15 s at most).</summary>
        public static void Until(Func<bool> done)
        {
            for (int i = 0; i < 150 && !done(); i++)
            {
                Do("wait 0.1");
            }
        }

        /// <summary>Until what path shows holds part; returns what it shows then.</summary>
        public static string UntilShown(string path, string part)
        {
            Until(() => Show(path).Contains(part));
            return Show(path);
        }

        public static string Do(params string[] commands)
        {
            var output = new StringWriter();
            foreach (string command in commands)
            {
                Host.Execute(command, output);
            }
            return output.ToString();
        }

        /// <summary>What Debug.Log printed while the commands ran.</summary>
        public static string Logged(params string[] commands)
        {
            TextWriter console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            Do(commands);
            Console.SetOut(console);
            return log.ToString();
        }

        public static string Show(string path = null)
        {
            return Do(path == null ? "show" : "show " + path);
        }
    }
}
