using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The play-along parts: the countdown, the score judged by the instrument (accordion),
    /// the falling score and the song's rhythm display (ukulele), on the served course files.</summary>
    [Collection("engine")]
    public class PlayAlongTests
    {
        const string Q = "MainCanvas/gamemanager/gequtanzou/qupu", R = "MainCanvas/gamemanager/kaixinyike/jiezou";
        const string AllOff = "63 73 14 00 00 00", Note = "63 73 04 01 01 00", Chord = "63 73 04 02 03 05";

        /// <summary>Opens the lesson with the instrument linked, as after the Bluetooth screen, and
        /// shows section lv.</summary>
        static void Open(string type, string scene, int lv, string mgr)
        {
            Lesson.Open(type, scene);
            BlueToothMgr.Instance.initbluetooth();
            BlueToothMgr.Instance.Connect(BleInstrument.Devices.Keys.First());
            TestHost.Do(Lesson.Mgr + mgr + ".lvshow " + lv);
        }

        static string Sprite(string path)
        {
            return GameObject.Find(path).GetComponent<Image>().sprite.name;
        }

        static Transform Page(int i)
        {
            return GameObject.Find(Q + "/content").transform.GetChild(i);
        }

        static string Bulb(int page)
        {
            return Page(page).GetChild(0).Find("deng(Clone)").GetComponent<Image>().sprite.name;
        }

        static float start;

        /// <summary>Runs frames until the play has started and takes its time as the start.</summary>
        static void Until(System.Func<bool> started)
        {
            for (int i = 0; i < 500 && !started(); i++)
            {
                Engine.Frame();
            }
            start = Time.time;
        }

        /// <summary>Runs the game to t seconds after the start.</summary>
        static void At(float t)
        {
            TestHost.Advance(start + t - Time.time);
        }

        static void Press(string key)
        {
            TestHost.Do("call BleInstrument BleInstrument.Press " + key);
            TestHost.Advance(0.05f);
        }

        [Fact]
        public void CountdownShowsThreeNumbersThenStartsThePlayAndPlayAgainStops()
        {
            Open("sfq", "sfq", 3, "sfqPlaygamemgr");
            qupuitemMgr player = GameObject.Find(Q + "/content").GetComponent<qupuitemMgr>();
            float pressed = Time.time;
            TestHost.Do("call " + Q + "/bofang Button.onClick");
            TestHost.Advance(0.1f);
            foreach (string number in new[] { "3", "2", "1" })
            {
                TestHost.Advance(1f);
                Assert.Equal(number, Sprite("MainCanvas/CountDown(Clone)/Number"));
                Assert.False(player.isplay);
            }
            Until(() => player.isplay);
            Assert.InRange(start - pressed, 4f, 4.1f);
            Assert.Equal("stop", Sprite(Q + "/bofang"));
            TestHost.Advance(0.4f);
            Assert.DoesNotContain("CountDown", TestHost.Show());

            TestHost.Do("call " + Q + "/bofang Button.onClick");
            Assert.False(player.isplay);
            Assert.False(Lesson.At("").GetComponent<AudioSource>().isPlaying);
            Assert.Equal("play", Sprite(Q + "/bofang"));
            TestHost.Advance(1.5f);
            Assert.Empty(BleInstrument.Sent);

            // Leaving the section stops the play, so coming back lights nothing more; the next play
            // starts with no note left lit from the last.
            TestHost.Do("call " + Q + "/bofang Button.onClick");
            Until(() => Bulb(1) == "lit");
            int sent = BleInstrument.Sent.Count;
            TestHost.Do(Lesson.Mgr + "sfqPlaygamemgr.lvshow 2", Lesson.Mgr + "sfqPlaygamemgr.lvshow 3");
            TestHost.Advance(1.5f);
            Assert.False(player.isplay);
            Assert.Equal(sent, BleInstrument.Sent.Count);
            TestHost.Do("call " + Q + "/bofang Button.onClick");
            Until(() => player.isplay);
            Until(() => Bulb(0) == "lit");
            Assert.Equal("off", Bulb(1));
        }

        [Fact]
        public void ScorePlayAlongLightsEachNoteAndJudgesTheKeysOnTwoPasses()
        {
            Open("sfq", "sfq", 3, "sfqPlaygamemgr");
            qupuitemMgr player = GameObject.Find(Q + "/content").GetComponent<qupuitemMgr>();
            // One page per texture; the balls on the first, one bulb per note (the rest has none).
            Assert.Equal(2, player.transform.childCount);
            Assert.Equal(new Vector2(800, 300), player.GetComponent<GridLayoutGroup>().cellSize);
            Transform balls = Page(0).GetChild(0).Find("daoshu(Clone)");
            Assert.Equal(-560, balls.localPosition.x);
            Assert.Equal(new Vector3(120, -190, 0), Page(0).GetChild(0).Find("deng(Clone)").localPosition);
            Assert.Equal(80, Page(1).GetChild(0).Find("deng(Clone)").localPosition.x);

            TestHost.Do("call " + Q + "/bofang Button.onClick");
            Until(() => player.isplay);
            // Beats of 0.26 s: one idle, two balls out, then the notes.
            At(0.9f);
            Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => balls.GetChild(i).gameObject.activeSelf));
            Assert.Empty(BleInstrument.Sent);
            At(1.15f);
            Assert.Equal("lit", Bulb(0));
            Assert.Equal(new[] { Note }, BleInstrument.Sent);
            Press("63731201");
            Assert.Equal("right", Bulb(0));

            // The rest turns all off; the chord on the second page scrolls the score there.
            At(1.65f);
            Assert.Equal("lit", Bulb(1));
            Assert.Equal(-800, player.transform.localPosition.x);
            Press("63731203");
            Assert.Equal("lit", Bulb(1));
            Press("63731209");
            Assert.Equal("wrong", Bulb(1));

            // Second pass: the first note left unjudged turns red on the next beat, and the chord
            // is judged on its own keys.
            At(2.7f);
            Assert.Equal("lit", Bulb(0));
            At(3.2f);
            Assert.Equal("wrong", Bulb(0));
            Assert.Equal("lit", Bulb(1));
            Press("63731205");
            Assert.Equal("right", Bulb(1));

            At(3.5f);
            Assert.False(player.isplay);
            Assert.Equal(new[] { Note, AllOff, Chord, Note, AllOff, Chord, AllOff }, BleInstrument.Sent);
        }

        [Fact]
        public void FallingScoreMovesTheMarkerNoteByNoteWithItsLightAndRelease()
        {
            Open("ykll", "Lobby_Game", 3, "playgamemgr");
            ukllqupuitemMgr player = GameObject.Find(Q + "/content").GetComponent<ukllqupuitemMgr>();
            const string release = "63 73 08 0F 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00 ED 00";
            TestHost.Do("call " + Q + "/bofang Button.onClick");
            Assert.Contains(Q + "/sudu/man/Text \"慢速\"", TestHost.Show());
            TestHost.Do("call " + Q + "/sudu/kuai Button.onClick");
            Assert.Contains("MainCanvas/CountDown(Clone)", TestHost.Show());
            Assert.DoesNotContain("sudu", TestHost.Show(Q));
            Assert.Equal("ykllvolume1course1songfast", Lesson.At("").GetComponent<AudioSource>().clip.name);

            // Beats of 0.64 s: two balls out, then the first note.
            Until(() => player.isplay);
            At(2.1f);
            Transform marker = player.indexgb.transform;
            Assert.Equal(Page(0).GetChild(0), marker.parent);
            Assert.Equal(new Vector3(120, -165, 0), marker.localPosition);
            Assert.Equal("note", marker.GetComponent<Image>().sprite.name);
            Assert.Equal(new[] { Note }, BleInstrument.Sent);
            At(2.45f);
            Assert.Equal(new[] { Note, release }, BleInstrument.Sent);

            // A rest, then the chord on the second page, where the score scrolls.
            At(3.4f);
            Assert.Equal(Page(1).GetChild(0), marker.parent);
            Assert.Equal(new Vector3(80, -150, 0), marker.localPosition);
            Assert.Equal(-800, player.transform.localPosition.x);
            Assert.Equal(new[] { Note, release, Chord }, BleInstrument.Sent);

            // The pass is over: the score goes back to its first page before the second pass.
            At(3.85f);
            Assert.Equal(0, player.transform.localPosition.x);
            Assert.Equal("rest", marker.GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void FallingScoreWithoutASlowSpeedPlaysAtOnceAndWithoutASongTips()
        {
            Lesson.Open("ykll", "Lobby_Game");
            ES2.Save(0f, "ykllvolume1course1.txt?tag=gqtzslowspeed");
            TestHost.Do(Lesson.Mgr + "playgamemgr.lvshow 3", "call " + Q + "/bofang Button.onClick");
            Assert.Contains("MainCanvas/CountDown(Clone)", TestHost.Show());
            Transform speeds = GameObject.Find(Q).transform.Find("sudu");
            Assert.False(speeds.gameObject.activeSelf);
            Assert.False(speeds.Find("man").gameObject.activeSelf);
            Assert.Equal("歌曲", speeds.Find("kuai/Text").GetComponent<Text>().text);

            ES2.Save(false, "ykllvolume1course1.txt?tag=SongIsAudio");
            TestHost.Load("Lobby_Game");
            TestHost.Do(Lesson.Mgr + "playgamemgr.lvshow 3");
            Assert.Contains("Tips(Clone)/Text \"本节暂无歌曲弹奏\"", TestHost.Show());
            Assert.False(GameObject.Find(Q + "/bofang").GetComponent<Image>().enabled);
            Assert.Empty(GameObject.Find(Q + "/content").GetComponent<ukllqupuitemMgr>().qplist);
        }

        [Fact]
        public void RhythmFillsFollowTheBeatsOfBothPassesAndTheSameSpeedAgainStops()
        {
            Open("ykll", "Lobby_Game", 4, "playgamemgr");
            TestHost.Advance(0.2f);
            // Two pictures a row: the row's own, then its fill.
            Image[] rows = { Lesson.At("kaixinyike/jiezou/hang0").GetComponent<Image>(), Lesson.At("kaixinyike/jiezou/hang1").GetComponent<Image>() };
            Image[] fills = rows.Select(r => r.transform.Find("tianchong").GetComponent<Image>()).ToArray();
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { rows[0], fills[0], rows[1], fills[1] }.Select(i => i.sprite.texture.width));
            Assert.Equal(-100, rows[1].transform.localPosition.y);
            Assert.Equal(new Vector2(600, 80), rows[1].GetComponent<RectTransform>().sizeDelta);
            Transform balls = Lesson.At("kaixinyike/jiezou/daoshu").transform;
            AudioSource source = Lesson.At("").GetComponent<AudioSource>();

            TestHost.Do("call " + R + "/BG/kuai Button.onClick");
            Assert.Equal("ykllvolume1course1songfast", source.clip.name);
            Assert.Equal("stop", Sprite(R + "/BG/kuai"));
            TestHost.Do("call " + R + "/BG/man Button.onClick");
            Assert.Equal("ykllvolume1course1songslow", source.clip.name);
            Assert.Equal(new[] { "play", "stop" }, new[] { Sprite(R + "/BG/kuai"), Sprite(R + "/BG/man") });
            start = Time.time - source.time;

            // Beats of 0.08 s after a bar's lead-in counted by the two balls; two beats a row.
            At(0.3f);
            Assert.Equal(new[] { false, false, false }, Enumerable.Range(0, 3).Select(i => balls.GetChild(i).gameObject.activeSelf));
            Assert.Equal(new[] { 1f, 0f }, fills.Select(f => f.fillAmount));
            At(0.5f);
            Assert.Equal(new[] { 1f, 1f }, fills.Select(f => f.fillAmount));
            // The countdown is full again for the second pass.
            Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => balls.GetChild(i).gameObject.activeSelf));
            At(1.2f);
            Assert.Equal("00:01", GameObject.Find(R + "/time").GetComponent<Text>().text);

            // The second pass starts on cleared fills after its lead-in.
            At(1.58f);
            Assert.False(balls.GetChild(1).gameObject.activeSelf);
            Assert.Equal(new[] { 1f, 0f }, fills.Select(f => f.fillAmount));

            TestHost.Do("call " + R + "/BG/man Button.onClick");
            Assert.False(source.isPlaying);
            Assert.Equal(new[] { "play", "play" }, new[] { Sprite(R + "/BG/kuai"), Sprite(R + "/BG/man") });
            Assert.Equal("00:00", GameObject.Find(R + "/time").GetComponent<Text>().text);
        }
    }
}
