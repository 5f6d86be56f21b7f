using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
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
            for (int frame = 0; frame < 200 && Engine.SceneName == "GameLoading"; frame++)
            {
                Engine.Frame();
                if (percent && shown.LastOrDefault() != percent.text)
                {
                    shown.Add(percent.text);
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

        static byte[] Serialize(mesagesmgr sync, bool initialState)
        {
            var writer = new NetworkWriter();
            sync.OnSerialize(writer, initialState);
            return writer.ToArray();
        }

        static mesagesmgr Client(byte[] bytes, bool initialState)
        {
            mesagesmgr client = new GameObject("client").AddComponent<mesagesmgr>();
            client.OnDeserialize(new NetworkReader(bytes), initialState);
            return client;
        }

        [Fact]
        public void HostSendsTheDirtyGameStateInBitOrderAndAnotherInstanceReadsItBack()
        {
            TestHost.Reset();
            Global.showgame = Global.gamecode = Global.gameopt = 0;
            LoadClassroom("ykll");
            mesagesmgr host = GameObject.Find("Manager_Network").GetComponent<mesagesmgr>();

            // Only the option changed: mask 2, then 300 packed in two bytes.
            Global.gameopt = 300;
            Engine.Frame();
            byte[] bytes = Serialize(host, false);
            Assert.Equal(new byte[] { 2, 241, 60 }, bytes);
            mesagesmgr client = Client(bytes, false);
            Assert.Equal((0, 300, 0), (client.gameshowSync, client.gameoptSync, client.gamecodevarToSync));

            // Then the lesson level and progress: all three, in bit order show, option, code.
            Global.showgame = 3;
            Global.gamecode = 70000;
            Engine.Frame();
            bytes = Serialize(host, false);
            Assert.Equal(new byte[] { 7, 3, 241, 60, 250, 0x70, 0x11, 0x01 }, bytes);
            client = Client(bytes, false);
            Assert.Equal((3, 300, 70000), (client.gameshowSync, client.gameoptSync, client.gamecodevarToSync));

            // The initial state carries all three without a mask.
            client = Client(Serialize(host, true), true);
            Assert.Equal((3, 300, 70000), (client.gameshowSync, client.gameoptSync, client.gamecodevarToSync));
        }
    }
}
