/*
 * Drives the GameLoading scene for three classrooms and checks three things: the loading label and
 * bar advance one percent at a time, the lesson scene then opens, and the UNET host starts with
 * the port and connection count from PlayerPrefs or keeps its own values. LoadClassroom is the
 * shared step. It sets the global classroom name, switches scene, then steps frames and keeps each
 * new label. The last test checks that section changes produce hex sync payloads and that a fresh
 * mesagesmgr reads such a payload back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test class here is in the xUnit collection "engine", so they run one at a time against
    /// the one shared engine and its global state.
    /// </summary>
    [Collection("engine")]
    public class GameLoadingTests
    {
        /// <summary>Loads GameLoading for the classroom and runs frames until the lesson opens,
        /// keeping the percent text of each frame.</summary>
        static List<string> LoadClassroom(string classroom)
        {
            Global.classroomname = classroom;
            TestHost.Do("scene GameLoading");
            Text percent = GameObject.Find("LoadingCanvas/Bar/Percent").GetComponent<Text>();
            Image bar = percent.transform.parent.GetComponent<Image>();
            var shown = new List<string>();
            // The 200-frame cap ends the loop if the scene never changes; otherwise the loop stops
            // on the first frame after GameLoading has been replaced.
            for (int frame = 0; frame < 200 && Engine.SceneName == "GameLoading"; frame++)
            {
                Engine.Frame();
                // The Text tests false once its scene is unloaded, and a label equal to the last
                // one kept is skipped, so each percent is recorded once.
                if (percent && shown.LastOrDefault() != percent.text)
                {
                    shown.Add(percent.text);
                    // The fill must match the label: "37%" gives 37 / 100 = 0.37, compared to
                    // three decimal places.
                    Assert.Equal(int.Parse(percent.text.TrimEnd('%')) / 100f, bar.fillAmount, 3);
                }
            }
            return shown;
        }

        [Theory]
        [InlineData("ykll", "Lobby_Game")]
        [InlineData("gz", "guzheng")]
        [InlineData("fzg", "feizhougu")]
        public void LoadingClimbsToFullThenOpensTheLessonWithTheHostOnTheStoredPort(string classroom, string scene)
        {
            TestHost.Reset();
            PlayerPrefs.SetInt("unetport", 6123);
            PlayerPrefs.SetInt("unetmaxcount", 12);
            List<string> shown = LoadClassroom(classroom);

            // The expected list has 101 entries, "0%" through "100%", with no percent skipped or
            // repeated.
            Assert.Equal(new[] { "0%" }.Concat(Enumerable.Range(1, 100).Select(i => i + "%")), shown);
            Assert.Equal(scene, Engine.SceneName);
            NetworkManager host = GameObject.Find("Manager_Network").GetComponent<NetworkManager>();
            Assert.True(NetworkServer.active);
            Assert.Equal(6123, host.networkPort);
            Assert.Equal(12, host.maxConnections);
        }

        [Fact]
        public void WithNothingStoredTheHostKeepsItsOwnPortAndCount()
        {
            TestHost.Reset();
            LoadClassroom("ykll");
            NetworkManager host = GameObject.Find("Manager_Network").GetComponent<NetworkManager>();
            Assert.True(NetworkServer.active);
            Assert.Equal((7777, 4), (host.networkPort, host.maxConnections));
        }

        [Fact]
        public void WhileTheHostRunsEachSectionChangeSendsOneSyncLineThatAnotherInstanceReadsBack()
        {
            Lesson.Open("ykll", "GameLoading");
            TestHost.Advance(3);
            // Only lines starting with "[sync]" are kept; the repeated section 4 command changes
            // nothing, so three section commands yield two lines.
            var sent = TestHost.Logged(Lesson.Menu + "menu.nextbtn 3", "wait 0.2", Lesson.Menu + "menu.nextbtn 4", Lesson.Menu + "menu.nextbtn 4", "wait 0.2")
                .Split('\n').Where(l => l.StartsWith("[sync]"));

            // Section 3 changes all three (mask 7: show 3, option 3, game type 1); section 4 only the show.
            Assert.Equal(new[] { "[sync] Manager_Network: 07030301", "[sync] Manager_Network: 0104" }, sent);
            mesagesmgr client = new GameObject("client").AddComponent<mesagesmgr>();
            client.OnDeserialize(new NetworkReader(System.Convert.FromHexString("07030301")), false);
            Assert.Equal((3, 3, 1), (client.gameshowSync, client.gameoptSync, client.gamecodevarToSync));
        }
    }
}
