/*
 * Tests the small scripts loaded by the "Tools" scene: the class-sync JSON file, ES2 note data,
 * the token post and the screen settings. Each test gets a reset engine and a fresh server from
 * the constructor. Field reads private instance fields off the "Tools" object by reflection, so
 * tests can see what the scripts loaded without any public accessor.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The small tools and test scripts, run from the example's "Tools" scene.</summary>
    [Collection("engine")]
    public class ToolsTests
    {
        readonly Server.LessonServer server;

        public ToolsTests()
        {
            TestHost.Reset();
            server = TestHost.Server();
        }

        static object Field(Type component, string field)
        {
            Component c = GameObject.Find("Tools").GetComponent(component);
            // Only NonPublic instance fields are searched, so a public or static field here would
            // come back as a null FieldInfo.
            return c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c);
        }

        [Fact]
        public void ClassSyncAppendsTheClassOnEachStartAndTheFileIsReadBackWhenAsked()
        {
            string file = Address.DATA + "Resources/tempjson.json";
            // Before the file exists, both loaders return null.
            Assert.True(LoadJson.LoadJsonFromFile() == null && LoadJson.LoadjsonStr() == null);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Copy(Path.Combine(TestHost.ExampleAssets(), "Resources", "tempjson.json"), file);
            Global.isclass = true;
            Global.syncjson = "{\"syncType\":1,\"classlist\":[{\"classId\":7,\"className\":\"鼓\",\"memberList\":[{\"userId\":\"5\"}]}]}";
            try
            {
                // Loading the scene in class mode appends the synced class to the file; the log is
                // kept for its sample line.
                string log = TestHost.Logged("scene Tools", "wait 0.03");
                // The restart is a second start, which appends the same class again, so two
                // identical entries are expected.
                TestHost.Restart("Tools");
                syncList synced = LoadJson.LoadJsonFromFile();
                Assert.Equal(new[] { "7 鼓 5", "7 鼓 5" }, Array.ConvertAll(synced.classlist, c => c.classId + " " + c.className + " " + c.memberList[0].userId));
                // In class mode ReadJson loads nothing.
                Assert.True(Field(typeof(ReadJson), "loadjs") == null && Engine.Errors.Count == 0);

                // test logs a sample in the layout SaveJson writes
                string sample = Array.FindLast(log.Split('\n'), l => l.StartsWith("{\"syncType\"")).Trim();
                // Saving the logged sample rewrites the file, and reading back returns exactly
                // that text.
                GameObject.Find("Tools").GetComponent<postsynclogs>().SaveJson(JsonUtility.FromJson<syncList>(sample));
                syncList saved = LoadJson.LoadJsonFromFile();
                Assert.Equal(new[] { 0, 1 }, Array.ConvertAll(saved.classlist, c => c.productType));
                Assert.Equal("1", saved.classlist[1].memberList[1].userId);
                Assert.Equal(sample, LoadJson.LoadjsonStr());

                // Outside class mode, with the sync flag set, postsynclogs builds nothing and
                // ReadJson reads the file that was just saved.
                Global.isclass = false;
                PlayerPrefs.SetInt("issyncpost", 1);
                TestHost.Load("Tools");
                Assert.Null(Field(typeof(postsynclogs), "syncjs"));
                Assert.Equal(sample, Field(typeof(ReadJson), "loadjs"));

                // An empty file reads as null, the same as a missing one.
                File.WriteAllText(file, string.Empty);
                Assert.True(LoadJson.LoadJsonFromFile() == null && LoadJson.LoadjsonStr() == null);
            }
            finally
            {
                // The globals are cleared in finally so a failed assertion does not leave class
                // mode on.
                Global.isclass = false;
                Global.syncjson = null;
            }
        }

        [Fact]
        public void NoteDataIsSavedThroughES2AndReadsBack()
        {
            TestHost.Load("Tools");
            // The tag selects the list saved under "list" inside myFile.txt.
            string[] notes = ES2.LoadArray<string>("myFile.txt?tag=list");
            JsonElement[] read = Array.ConvertAll(notes, n => JsonDocument.Parse(n).RootElement);
            Assert.Equal(60, read.Length);
            Assert.Equal("{\"x\":-300,\"y\":-120,\"z\":0}", read[0].GetProperty("pos").GetRawText());
            // Samples the hvalue of notes 0, 9, 10 and 59, then element 2 of the last note's
            // blebackvalue.
            Assert.Equal("0 0 1 5 g", string.Join(" ", read[0].GetProperty("hvalue"), read[9].GetProperty("hvalue"), read[10].GetProperty("hvalue"),
                read[59].GetProperty("hvalue"), read[59].GetProperty("blebackvalue")[2]));
        }

        /// <summary>Loads the Tools scene and runs until posttest has logged its outcome.</summary>
        static string PostToken(string outcome)
        {
            string log = TestHost.Logged("scene Tools");
            // Polls in 0.1 s steps, at most 150 of them, adding each step's log until the outcome
            // text shows up.
            for (int i = 0; i < 150 && !log.Contains(outcome); i++)
            {
                log += TestHost.Logged("wait 0.1");
            }
            return log;
        }

        [Fact]
        public void TokenPostLogsTheReplyOrTheError()
        {
            // The server rejects the login and its reply is logged as it came.
            Assert.Contains("{\"code\":1,\"msg\":\"用户名或者密码错误\"}", PostToken("msg"));
            var post = server.Posts("index.php/Caldalia/Oauth/token")[0];
            Assert.Equal("password", post["grant_type"]);
            Assert.Equal("USERNAME_PLACEHOLDER", post["username"]);

            server.Dispose();
            // Once the server is disposed, the post fails and the connection error is logged
            // instead.
            Assert.Contains("Connection refused", PostToken("refused"));
        }

        [Fact]
        public void SetResolutionPicksTheLastAndAddressPathsEndInASlash()
        {
            // The windowed 800×600 set here must be replaced by the scene's own resolution when it
            // loads.
            Screen.SetResolution(800, 600, false);
            TestHost.Load("Tools");
            Assert.Equal((2560, 1440, true), (Screen.width, Screen.height, Screen.fullScreen));
            // The path ends in a slash, so callers can append a file name directly.
            Assert.Equal(Application.dataPath + "/StreamingAssets/", Address.STREAM);
        }
    }
}
