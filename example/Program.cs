// The host's part, what Unity's player does for this project: it sets the paths, starts the lesson
// server stand-in (unless LESSONS_URL is set), loads "Login" and reads typed commands.
using System;
using System.Globalization;
using System.IO;
using RENRITIA.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Number formatting and parsing follow en-US conventions, such as 1.5 rather than 1,5,
            // whatever the machine's locale.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            string assets = Path.Combine(Host.ProjectDir(), "Assets");
            string persistent = Path.GetFullPath("persistent");
            Server.LessonServer server = null;
            string url = Environment.GetEnvironmentVariable("LESSONS_URL");
            // If LESSONS_URL is unset or empty, a local lesson server is started and its Url is
            // used. Otherwise server stays null, so the dispose at the end only touches a server
            // started here.
            if (string.IsNullOrEmpty(url))
            {
                server = Server.LessonServer.Start();
                url = server.Url;
            }
            Scenes.Register();
            Engine.Reset(assets, persistent);
            Default_C.url = url;
            SceneManager.LoadScene("Login");
            Engine.Frame();
            Engine.Frame();
            Console.WriteLine("lessons at " + url + "; commands: show [path], type <path> <text>, call <path> <Component>.<method> [arg], key <k>, mouse <x> <y> down|move|up, wait <seconds>, scene <name>, quit");
            string line;
            // The loop ends at end of input, where ReadLine returns null, or on a line that is
            // "quit" once surrounding whitespace is trimmed.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Host.Execute(line, Console.Out);
            }
            server?.Dispose();
        }
    }
}
