/*
 * Tests the CALRIFEN parts that need the engine running: Boot's routing of mouse presses to
 * display objects, the Calrifen example scene, DisplayObject bounds, walks and drags, the loaders,
 * NetStream, Sound and SystemEventMgr. Before each test the constructor resets the engine and
 * builds a Main Camera and a Boot object holding Example.BootOwner; Sound adds its AudioSource and
 * AudioListener to that object. Add places a new component's object at a world position under a
 * parent. Size sets the private size field by reflection, giving renderers and colliders the boxes
 * that hit tests and bounds use.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CALRIFEN.Framwork;
using CALRIFEN.Framwork.display;
using CALRIFEN.Framwork.loading;
using CALRIFEN.Framwork.media;
using CALRIFEN.Framwork.net;
using CALRIFEN.Framwork.utils;
using CYBEVIO.Common.Tools.system;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The CALRIFEN parts that need the engine (Boot, display, loaders, Sound, SystemEventMgr).</summary>
    [Collection("engine")]
    public class CalrifenEngineTests
    {
        /// <summary>
        /// Kept so the Sound test can inspect the components added to Boot.
        /// </summary>
        readonly GameObject host;

        public CalrifenEngineTests()
        {
            TestHost.Reset();
            new GameObject("Main Camera").AddComponent<Camera>();
            host = new GameObject("Boot");
            host.AddComponent<Example.BootOwner>();
        }

        /// <summary>
        /// A null parent leaves the object at the root, and position is set after parenting, so it
        /// is in world space.
        /// </summary>
        static T Add<T>(string name, Transform parent, Vector3 position) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.transform.position = position;
            return go.AddComponent<T>();
        }

        /// <summary>Sets a renderer's or collider's box size, as the scene file does.</summary>
        static void Size(Component c, float size)
        {
            // The field is looked up on the type, then on its base type; if neither has it,
            // SetValue is called on null and throws.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            (c.GetType().GetField("size", flags) ?? c.GetType().BaseType.GetField("size", flags)).SetValue(c, Vector3.one * size);
        }

        [Fact]
        public void BootRoutesPressesThroughTheHitChainOrToTheStageAlone()
        {
            var route = new List<string>();
            var board = Add<DisplayObject>("Board", null, Vector3.zero);
            var skin = Add<DisplayObject>("Skin", Add<Transform>("Drum", board.transform, Vector3.zero), new Vector3(10, 10, 5));
            Size(skin.gameObject.AddComponent<MeshCollider>(), 2);
            bool stop = false;
            // Log records who heard a message, its phase and the pressed object's name; with stop
            // set, the skin's phase-2 handler stops propagation.
            Listener Log(string who) => m =>
            {
                route.Add(who + m.getPhase() + (m.getData() as GameObject)?.name);
                if (stop && who == "skin" && m.getPhase() == 2)
                {
                    m.stopPropagation();
                }
            };
            Listener stage = Log("stage");
            // Stage, board and skin each listen in all three phases, and the stage also listens
            // for mouseUp.
            for (uint phase = 1; phase <= 3; phase++)
            {
                Stage.getInstance().add("mouseDown", stage, phase);
                Stage.getInstance().add("mouseUp", stage, phase);
                board.add("mouseDown", Log("board"), phase);
                skin.add("mouseDown", Log("skin"), phase);
            }
            // Pressing at (10.5, 9.5) hits the size-2 skin collider at (10, 10), and the message
            // goes stage, board, skin in phase 1, then skin in phases 2 and 3, then board and
            // stage in phase 3; Drum has no DisplayObject and never appears.
            Engine.MouseButton(new Vector3(10.5f, 9.5f, 0), true);
            // Releasing at (30, 10) hits nothing, so only the stage hears mouseUp, in phases 1 to
            // 3, with no object as data.
            Engine.MouseButton(new Vector3(30, 10, 0), false);
            stop = true;
            // With stop set, the same route ends after skin2Skin and nothing bubbles.
            Engine.MouseButton(new Vector3(10, 10, 0), true);
            // Stage.getInstance returns one shared stage, so its listeners are removed before the
            // assertion.
            for (uint phase = 1; phase <= 3; phase++)
            {
                Stage.getInstance().remove("mouseDown", stage, phase);
                Stage.getInstance().remove("mouseUp", stage, phase);
            }
            Assert.Equal(new[] { "stage1Skin", "board1Skin", "skin1Skin", "skin2Skin", "skin3Skin", "board3Skin", "stage3Skin",
                "stage1", "stage2", "stage3", "stage1Skin", "board1Skin", "skin1Skin", "skin2Skin" }, route);
        }

        [Fact]
        public void TheExampleSceneDragsAKeyLoadsTheServersFilesAndPlaysTheSound()
        {
            string files = TestHost.Server().Url + "files/";
            // All that is printed, the waits of Until included.
            var output = new StringWriter();
            TextWriter console = System.Console.Out;
            System.Console.SetOut(output);
            // Presses KeyA at (10, 0), drags it through (12, 1) to (14.5, 2.5) keeping z at 5,
            // releases it, then presses empty space at (50, 50).
            TestHost.Do("scene Calrifen", "wait 0.1", "mouse 10 0 down", "mouse 12 1 move", "mouse 14.5 2.5 move", "mouse 14.5 2.5 up", "mouse 50 50 down");
            // Waits until both the tick.wav load and the end of the sound are printed, then
            // restores the console before reading the log.
            TestHost.Until(() => output.ToString().Contains("tick.wav:") && output.ToString().Contains("sound ended"));
            System.Console.SetOut(console);
            string log = output.ToString();
            Assert.Contains("[calrifen] mouseDown KeyA\n", log);
            Assert.Contains("drag KeyA (12.0, 1.0, 5.0)\n[calrifen] drag KeyA (14.5, 2.5, 5.0)\n[calrifen] mouseUp KeyA (14.5, 2.5, 5.0)\n[calrifen] mouseDown\n", log);
            // The expected byte counts are the lengths of the files the server serves.
            long Size(string name) => new FileInfo(Path.Combine(Server.LessonServer.FilesDir, name)).Length;
            Assert.Contains("[calrifen] loaded " + files + "blank.png: " + Size("blank.png") + " bytes\n[calrifen] loaded " + files + "tick.wav: " + Size("tick.wav") + " bytes", log);
            Assert.Contains("[calrifen] sound playing", log);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DisplayObjectRelaysJoinsBoundsWalksAndDragsAlongWithTheMouse()
        {
            var events = new List<string>();
            var piano = Add<DisplayObject>("Piano", null, new Vector3(0, 0, 10));
            // init fires once, and update fires on each frame.
            piano.add("init", m => events.Add("init"), EventPhase.BUBBLING_PHASE);
            piano.add("update", m => events.Add("update"), EventPhase.BUBBLING_PHASE);
            var keys = Add<Renderer>("Keys", piano.transform, new Vector3(-4, 0, 10));
            Size(keys, 2);
            Size(keys.gameObject.AddComponent<MeshCollider>(), 2);
            Transform lid = Add<Transform>("Lid", piano.transform, Vector3.zero);
            Size(Add<Renderer>("Pedal", lid, new Vector3(3, -5, 11)), 1);
            Engine.Frame();
            Engine.Frame();
            Assert.Equal(new[] { "init", "update", "update" }, events);

            // The bounds join only the renderers: Keys spans (-5, -1, 9) to (-3, 1, 11) and Pedal
            // spans (2.5, -5.5, 10.5) to (3.5, -4.5, 11.5), giving min (-5, -5.5, 9) and max (3.5,
            // 1, 11.5).
            Bounds all = piano.getBounds(piano.gameObject);
            Assert.Equal("(-5.0, -5.5, 9.0) (3.5, 1.0, 11.5)", all.min + " " + all.max);
            var visited = new List<string>();
            // forEach visits a parent before its children, Lid included although it has no
            // renderer.
            piano.forEach(piano.gameObject, go => visited.Add(go.name));
            Assert.Equal(new[] { "Piano", "Keys", "Lid", "Pedal" }, visited);

            // The press at (-4, 0) hits the Keys collider and bubbles to the piano, whose handler
            // adds a Dragger.
            piano.add("mouseDown", m => piano.gameObject.AddComponent<Dragger>(), EventPhase.BUBBLING_PHASE);
            Engine.MouseButton(new Vector3(-4, 0, 0), true);
            Assert.NotNull(piano.GetComponent<Dragger>());
            // The mouse moves by (3, 3), so the piano moves from (0, 0, 10) to (3, 3, 10) and
            // keeps its z.
            Engine.MouseMove(new Vector3(-1, 3, 0));
            Assert.Equal(new Vector3(3, 3, 10), piano.transform.position);
            // Releasing off the piano at (50, 5) still removes the Dragger and leaves the piano in
            // place.
            Engine.MouseButton(new Vector3(50, 5, 0), false);
            Assert.Null(piano.GetComponent<Dragger>());
            Assert.Equal(new Vector3(3, 3, 10), piano.transform.position);

            // Destroy takes effect at the end of the frame, so once that frame has run, later
            // frames add no update events.
            Object.Destroy(piano.gameObject);
            Engine.Frame();
            int updates = events.Count;
            Engine.Frame();
            Assert.Equal(updates, events.Count);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LoaderItemsLoadInTurnKeepTheirDataAndAFailedStreamReportsError()
        {
            string files = TestHost.Server().Url + "files/";
            var log = new List<string>();
            var list = new LoaderList();
            list.add("complete", m => log.Add("done"));
            string[] names = { "blank.png", "tick.wav" };
            foreach (string name in names)
            {
                var item = new LoaderItem(files + name);
                // progress can fire more than once, so each name is logged only the first time.
                item.add("progress", m => { if (!log.Contains(name)) log.Add(name); });
                item.add("complete", m => log.Add(name + " loaded"));
                list.addChild(item);
            }
            list.load();
            var stream = new URLStream();
            string error = null;
            stream.add("error", m => error = (string)m.getData());
            // A stream for a missing file must report its error with the HTTP status text.
            stream.load(files + "missing.png");
            // Runs up to 500 steps of 0.03 s, about 15 s, until the error has arrived and the list
            // has completed.
            for (int i = 0; i < 500 && (error == null || !log.Contains("done")); i++)
            {
                Engine.Run(0.03f);
            }
            Assert.Equal(new[] { "blank.png", "blank.png loaded", "tick.wav", "tick.wav loaded", "done" }, log);
            for (int i = 0; i < names.Length; i++)
            {
                // Each item's loaded bytes must match the served file exactly.
                Assert.Equal(File.ReadAllBytes(Path.Combine(Server.LessonServer.FilesDir, names[i])), ((ILoader)list.getChildByIndex(i).getData()).bytes);
            }
            Assert.Equal("404 Not Found", error);
        }

        [Fact]
        public void NetStreamGetsAndPostsByBlockingRequest()
        {
            string url = TestHost.Server().Url;
            var stream = new NetStream();
            var form = new WWWForm();
            form.AddField("username", "13800000000");
            form.AddField("password", "123456");
            var replies = new List<string>();
            // The reply is read from stream.www inside the complete handler.
            stream.add("complete", m => replies.Add(stream.www.text));
            stream.load(url + "files/blank.png");
            // The request blocks, so a single frame is enough for complete to fire.
            Engine.Frame();
            stream.dispose();
            // The token endpoint is posted once with the WWWForm and once with its raw data and
            // headers, and both replies carry an access_token.
            stream.load(url + "index.php/Caldalia/Oauth/token", form);
            Engine.Frame();
            stream.dispose();
            stream.load(url + "index.php/Caldalia/Oauth/token", form.data, form.headers);
            Engine.Frame();
            Assert.Equal(new[] { true, true, true }, new[] { replies[0].Contains("PNG"), replies[1].Contains("access_token"), replies[2].Contains("access_token") });

            string error = null;
            stream.add("error", m => error = (string)m.getData());
            // A missing file reports an error containing 404 and does not fire complete, which
            // leaves three replies.
            stream.dispose();
            stream.load(url + "files/missing.png");
            Engine.Frame();
            Assert.Contains("404", error);
            Assert.Equal(3, replies.Count);
        }

        [Fact]
        public void SoundPlaysOnBootsObjectUntilTheLastClipEnds()
        {
            string clip = "file://" + Path.Combine(Server.LessonServer.FilesDir, "tick.wav");
            new Sound().play(clip);
            TestHost.Advance(0.2f);
            // The second play starts 0.2 s after the first, so the two overlap.
            new Sound().play(clip);
            Assert.NotNull(host.GetComponent<AudioListener>());
            // At 0.6 s a clip is still playing; by 0.8 s the last one has ended and both
            // components are gone from Boot.
            TestHost.Advance(0.4f);
            Assert.True(host.GetComponent<AudioSource>().isPlaying);
            TestHost.Advance(0.2f);
            Assert.Null(host.GetComponent<AudioSource>());
            Assert.Null(host.GetComponent<AudioListener>());
        }

        [Fact]
        public void SystemEventMgrRegistersAndUnregistersHandlers()
        {
            System.Action handler = () => { };
            SystemEventMgr.Instance.RegistEventHanlder(SystemEvent.UPDATE, handler);
            // Registering the same handler again, even for another event, throws ArgumentException
            // until it is unregistered.
            Assert.Throws<System.ArgumentException>(() => SystemEventMgr.Instance.RegistEventHanlder(SystemEvent.RESET, handler));
            SystemEventMgr.Instance.UnRegistEventHanlder(handler);
            SystemEventMgr.Instance.RegistEventHanlder(SystemEvent.RESET, handler);
        }
    }
}
