/*
 * Drives recording end to end through the engine's command host. A drum lesson's play button
 * starts the song and the microphone, and the song's end or a second press stops both. The
 * recording then goes to DataMgr and the review panel, which uploads it as a WAV to the test
 * lesson server. The helpers reset the engine, sign in if asked and start the song, so each test
 * begins on a fresh scene and server. Other tests decode and re-encode a hand-built WAV and work
 * the Tools scene's microphone test screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using RENRITIA.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Recording while a song plays (MicrophoneMgr through the drum lesson's play button),
    /// the upload, the review panel, the WAV encoding and the microphone test screen.</summary>
    [Collection("engine")]
    public class RecordingTests
    {
        /// <summary>
        /// SingAlongTests reuses both paths, so the upload endpoint and the review panel are the
        /// same for the sing-along screen.
        /// </summary>
        public const string Upload = "index.php/Dmkid/Audio/upload", Panel = "MainCanvas/AudioPanel(Clone)";
        /// <summary>
        /// The play button's sprite name ("stop" while running, "play" otherwise) is what the tests
        /// read as its state.
        /// </summary>
        const string Play = "MainCanvas/gamemanager/jiezou/bofang";

        /// <summary>A fresh server stand-in with the seeded account signed in, as the login screen
        /// leaves it.</summary>
        public static Server.LessonServer SignIn()
        {
            Server.LessonServer server = TestHost.Server();
            // Posts the seeded credentials as an ordinary form, the way the login screen sends
            // them.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "username", "13800000000" }, { "password", "123456" } });
            // Blocks on .Result so the token is set before the lesson starts making requests.
            string reply = new HttpClient().PostAsync(Default_C.url + "index.php/Caldalia/Oauth/token", form).Result.Content.ReadAsStringAsync().Result;
            // Later uploads carry this token; leaving it unset is how the unsigned tests get their
            // uploads refused.
            Default_C.token = JsonDocument.Parse(reply).RootElement.GetProperty("access_token").GetString();
            // This kid is the one the upload's "kid" field is checked against.
            Default_C.kid = "1";
            return server;
        }

        /// <summary>The drum lesson's rhythm section on a fresh server stand-in (signed in or not),
        /// its song started by its play button through the countdown.</summary>
        static Server.LessonServer PlayDrumSong(bool signedIn)
        {
            Lesson.Open("fzg", "feizhougu");
            // Either branch calls TestHost.Server, which disposes the server Lesson.Open started
            // and points Default_C.url at the new one.
            Server.LessonServer server = signedIn ? SignIn() : TestHost.Server();
            TestHost.Do(Lesson.Menu + "fzgmenu.nextbtn 3");
            TestHost.Do("call " + Play + " tempaudio.OnPlayAudio");
            // Bounded at 300 frames, so a song that never starts ends the loop and fails the later
            // assertions instead of hanging.
            for (int i = 0; i < 300 && !Lesson.At("").GetComponent<AudioSource>().isPlaying; i++)
            {
                Engine.Frame();
            }
            return server;
        }

        static AudioSource Recorder()
        {
            return GameObject.Find("MainCanvas/MicrophoneMgr").GetComponent<AudioSource>();
        }

        static string Sprite(string path)
        {
            return GameObject.Find(path).GetComponent<Image>().sprite.name;
        }

        [Fact]
        public void PlayingRecordsForTheSongsLengthAndItsEndUploadsTheWavAndTheReviewSaysSaved()
        {
            Server.LessonServer server = PlayDrumSong(true);
            // These three names are joined with hyphens into the upload's description checked
            // below.
            Default_C.jlname = "非洲鼓";
            Default_C.jllumestr = "第一册";
            Default_C.jlcoursestr = "第一课";
            AudioClip recording = Recorder().clip;
            Assert.True(Microphone.IsRecording(null));
            // The recording clip is sized to the song, here 2 seconds.
            Assert.Equal(2f, recording.length);
            // A second start while already recording keeps the same clip rather than starting
            // over.
            GameObject.Find("MainCanvas/MicrophoneMgr").GetComponent<MicrophoneMgr>().StartRecordAudio();
            Assert.Same(recording, Recorder().clip);
            Assert.Equal("stop", Sprite(Play));

            TestHost.Advance(1.6f);
            Assert.False(Microphone.IsRecording(null));
            Assert.Equal("play", Sprite(Play));
            // At the song's end the clip is handed to DataMgr.ac, which is where the review panel
            // reads it from.
            Assert.Same(recording, RENRITIA.Framwork.ISingleton<Data.DataMgr>.Instance.ac);
            Assert.NotNull(GameObject.Find(Panel));

            // Waits in real time, up to 150 steps of 0.1 s, for the upload's reply to reach the
            // panel.
            TestHost.Until(() => TestHost.Show(Panel).Contains("保存完毕"));
            byte[] wav = server.Uploads(Upload)[0]["audio"];
            // A WAV begins with "RIFF" at byte 0 and "WAVE" at byte 8.
            Assert.Equal(new[] { "RIFF", "WAVE" }, new[] { Encoding.ASCII.GetString(wav, 0, 4), Encoding.ASCII.GetString(wav, 8, 4) });
            // A 44-byte header plus 12000 × 2 × 2 = 48,000 bytes of sample data, 48,044 bytes in
            // all.
            Assert.Equal(44 + 12000 * 2 * 2, wav.Length);
            var fields = server.Posts(Upload)[0];
            Assert.Equal(new[] { "第一课 你好非洲鼓", "非洲鼓-第一册-第一课", "1" }, new[] { fields["title"], fields["description"], fields["kid"] });
            Assert.Contains(Panel + "/Tips \"保存完毕\"", TestHost.Show(Panel));
            Assert.Contains(Panel + "/Exit", TestHost.Show(Panel));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PressingWhilePlayingStopsBothAndAReviewWhoseUploadIsRefusedShowsExitAfterFiveSeconds()
        {
            Server.LessonServer server = PlayDrumSong(false);
            TestHost.Advance(0.5f);
            // A second press half a second into the song stops both the song and the recording
            // early.
            TestHost.Do("call " + Play + " tempaudio.OnPlayAudio");
            TestHost.Until(() => server.Uploads(Upload).Count > 0);
            // Gives the refused reply time to arrive before the panel is checked.
            TestHost.Do("wait 0.2");
            Assert.False(Microphone.IsRecording(null));
            Assert.False(Lesson.At("").GetComponent<AudioSource>().isPlaying);
            Assert.Equal("play", Sprite(Play));
            Assert.Single(server.Uploads(Upload));
            Assert.Contains(Panel + "/Tips \"正在保存\"", TestHost.Show(Panel));
            // While the save is pending the panel offers no exit; the exit appears only once five
            // seconds have passed.
            Assert.DoesNotContain("Exit", TestHost.Show(Panel));
            TestHost.Advance(5f);
            Assert.Contains(Panel + "/Exit", TestHost.Show(Panel));

            // An upload that gets no reply says so.
            server.Dispose();
            TestHost.Do("call " + Play + " tempaudio.OnPlayAudio");
            for (int i = 0; i < 300 && !Lesson.At("").GetComponent<AudioSource>().isPlaying; i++)
            {
                Engine.Frame();
            }
            TestHost.Do("call " + Play + " tempaudio.OnPlayAudio");
            // The failure tip is a separate Tips object on MainCanvas, not the review panel's tip.
            Assert.Contains("MainCanvas/Tips(Clone)/Text \"请求失败，请重试\"", TestHost.UntilShown("MainCanvas", "请求失败"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void WithoutAMicrophoneNothingRecordsNorUploadsAndTheTestScreenSaysSo()
        {
            // The engine reads this variable to report no microphone device, as the assertions
            // below bear out.
            Environment.SetEnvironmentVariable("MICROPHONE", "none");
            try
            {
                Server.LessonServer server = PlayDrumSong(false);
                // The song still plays without a microphone; only the recording is skipped.
                Assert.True(Lesson.At("").GetComponent<AudioSource>().isPlaying);
                Assert.Null(Recorder().clip);
                TestHost.Do("call " + Play + " tempaudio.OnPlayAudio", "wait 0.3");
                Assert.Null(GameObject.Find(Panel));
                Assert.Empty(server.Uploads(Upload));

                TestHost.Load("Tools");
                TestHost.Do("call Tools/MicTest/Start Button.onClick");
                Assert.Contains("Tools/MicTest/Text \"设备没有麦克风\"", TestHost.Show("Tools/MicTest"));
                Assert.Null(GameObject.Find("Tools/MicTest").GetComponent<AudioSource>().clip);
            }
            finally
            {
                // Cleared in finally so the later tests in the serialized "engine" collection see
                // a microphone again.
                Environment.SetEnvironmentVariable("MICROPHONE", null);
            }
        }

        [Fact]
        public void ReviewPlaysPausesAndReplaysTheRecordingShowingMinutesAndSeconds()
        {
            Lesson.Open("fzg", "feizhougu");
            // A 130-second clip at 100 Hz, long enough to seek to 125 s below. End stops the
            // device, as the song's end would.
            RENRITIA.Framwork.ISingleton<Data.DataMgr>.Instance.ac = Microphone.Start(null, false, 130, 100);
            Microphone.End(null);
            RENRITIA.UILogic.UILogicMgr.Instance.OpenUI("AudioPanel");
            TestHost.Advance(0.1f);
            AudioSource source = GameObject.Find(Panel).GetComponent<AudioSource>();
            const string C = "call " + Panel + " AudioPanel.";

            TestHost.Do(C + "OnPlay");
            TestHost.Advance(1.1f);
            Assert.True(source.isPlaying);
            Assert.Equal("playing", Sprite(Panel + "/Play"));
            Assert.Contains("Time \"00:01\"", TestHost.Show(Panel));
            // OnPlay toggles, so this second call pauses and the time must hold over the next
            // second.
            TestHost.Do(C + "OnPlay");
            float paused = source.time;
            TestHost.Advance(1f);
            Assert.Equal("paused", Sprite(Panel + "/Play"));
            Assert.Equal(paused, source.time);
            TestHost.Do(C + "OnPlay");
            // Seeking to 125 s shows as 2 minutes 5 seconds, "02:05".
            source.time = 125f;
            TestHost.Advance(0.1f);
            Assert.Contains("Time \"02:05\"", TestHost.Show(Panel));
            TestHost.Do(C + "OnRePlay");
            // OnRePlay restarts from zero and keeps playing, not pausing.
            Assert.True(source.isPlaying && source.time < 0.1f);
            Assert.Contains("Time \"00:00\"", TestHost.Show(Panel));
        }

        /// <summary>A 16-bit stereo PCM WAV at 8000 Hz of the given samples.</summary>
        static byte[] Wav(short[] samples)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            // The RIFF size is the file length minus 8: the 44-byte header less 8 gives 36, plus 2
            // bytes per sample. For 6 samples that is 48, so the file is 56 bytes.
            w.Write(36 + samples.Length * 2);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16);
            // Format 1 is uncompressed PCM; the channel count of 2 follows.
            w.Write((short)1);
            w.Write((short)2);
            w.Write(8000);
            // The byte rate is rate × channels × bytes per sample: 8000 × 2 × 2 = 32000.
            w.Write(8000 * 4);
            // The block align is 4 bytes per frame, 2 channels of 2 bytes each.
            w.Write((short)4);
            w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(samples.Length * 2);
            foreach (short s in samples)
            {
                w.Write(s);
            }
            return stream.ToArray();
        }

        [Fact]
        public void WavOfAClipHasItsSizesRateAndChannelsAndTheRawBytesRoundTrip()
        {
            TestHost.Reset();
            short[] samples = { 0, 16384, -16384, 32767, -32768, 100 };
            byte[] original = Wav(samples);
            AudioClip clip = WavUtility.ToAudioClip(original, 0, "wav");
            byte[] wav = clip.EncodeToWAV();

            // Together the checks below cover the whole 44-byte header: "RIFF", the RIFF size,
            // bytes 8 through 39 (format, rate, channels, bits and "data"), and the data size.
            Assert.Equal(original.Length, wav.Length);
            Assert.Equal(original[..4], wav[..4]);
            Assert.Equal(BitConverter.ToInt32(original, 4), BitConverter.ToInt32(wav, 4));
            Assert.Equal(original[8..40], wav[8..40]);
            Assert.Equal(BitConverter.ToInt32(original, 40), BitConverter.ToInt32(wav, 40));
            AudioClip back = WavUtility.ToAudioClip(wav, 0, "back");
            var decoded = new float[6];
            back.GetData(decoded, 0);
            for (int i = 0; i < samples.Length; i++)
            {
                // Each 16-bit sample decodes to sample / 32768. For example 16384 becomes 0.5,
                // -32768 becomes -1 and 32767 becomes about 0.99997.
                Assert.InRange(decoded[i] - samples[i] / 32768f, -0.0001f, 0.0001f);
            }

            // The target is six zero samples, the same shape as the source, so SetData can take
            // the whole array.
            AudioClip copy = WavUtility.ToAudioClip(Wav(new short[6]), 0, "copy");
            copy.SetData(clip.GetData());
            Assert.Equal(clip.GetData(), copy.GetData());
        }

        [Fact]
        public void MicrophoneTestScreenStartsEndsAndPlaysOnlyWhenAllowed()
        {
            TestHost.Reset();
            TestHost.Server();
            TestHost.Load("Tools");
            AudioSource source = GameObject.Find("Tools/MicTest").GetComponent<AudioSource>();
            const string B = "call Tools/MicTest/";
            // With a device present the screen names the first device.
            Assert.Contains("\"设备有麦克风:" + Microphone.devices[0] + "\"", TestHost.Show("Tools/MicTest"));
            // Play before any recording leaves the source silent.
            TestHost.Do(B + "Play Button.onClick");
            Assert.False(source.isPlaying);

            TestHost.Do(B + "Start Button.onClick");
            AudioClip recording = source.clip;
            // Start records 10 seconds at 44100 Hz, so the clip has 441000 samples.
            Assert.Equal(new[] { 10f * 44100, 44100 }, new float[] { recording.samples, recording.frequency });
            // Pressing Start again keeps the same clip, and Play does nothing while the recording
            // is still running.
            TestHost.Do(B + "Start Button.onClick", B + "Play Button.onClick");
            Assert.Same(recording, source.clip);
            Assert.False(source.isPlaying);
            Assert.True(Microphone.IsRecording(null));

            // Only after End stops the device does Play start the source.
            TestHost.Do(B + "End Button.onClick", B + "Play Button.onClick");
            Assert.False(Microphone.IsRecording(null));
            Assert.True(source.isPlaying);
        }
    }
}
