/*
 * Drives the mini-games of the ukulele lesson through the test host and checks their visible state
 * after each simulated press or time step. Open stores the requested game type for the course,
 * seeds Unity's random generator, steps the menu to the game section and returns the game object
 * named by the shared prefix G plus the type plus one. Press, Shown and Label then read and act
 * through scene paths built on G. Every test ends by asserting that the engine logged no errors.
 */
using System.Collections.Generic;
using System.Linq;
using RENRITIA.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("engine")]
    public class MiniGameTests
    {
        /// <summary>
        /// Game roots are G followed by the game type plus one, so type 0 opens "…game1" and type 3
        /// opens "…game4".
        /// </summary>
        const string G = "MainCanvas/gamemanager/kaixinyike/game";

        /// <summary>Opens the ukulele lesson with the course's Gametype and goes to its game section.</summary>
        static GameObject Open(int gametype)
        {
            Lesson.Open("ykll", "Lobby_Game");
            // Type 1 skips the save and reload. Any other type is written under the course file's
            // Gametype tag, and the scene is loaded again.
            if (gametype != 1)
            {
                ES2.Save(gametype, Default_C.coursefilename + "?tag=Gametype");
                TestHost.Load("Lobby_Game");
            }
            // A fixed seed makes the shuffled cards, the chosen mole and the harp order repeat
            // from run to run.
            Random.InitState(7);
            TestHost.Do(Lesson.Menu + "menu.nextbtn 4");
            return GameObject.Find(G + (gametype + 1));
        }

        static string Press(string path)
        {
            // Returns the host's output for the call. The keyboard test joins these outputs to
            // check that deleting prints nothing.
            return TestHost.Do("call " + path + " Button.onClick");
        }

        static string Shown(GameObject go)
        {
            return go.GetComponent<Image>().sprite.name;
        }

        static string Label(string path)
        {
            return GameObject.Find(path).GetComponent<Text>().text;
        }

        [Fact]
        public void NoteMatchingPairsSlotsSixApartDrawsTheLineAndFinishesAfterSixMatches()
        {
            GameObject game = Open(0);
            Transform Card(int slot) => game.transform.Find(slot.ToString());
            AudioSource audio = game.GetComponent<AudioSource>();
            for (int k = 0; k < 6; k++)
            {
                // Slot k pairs with slot k + 6. The two sprite names share their second character,
                // and the first character is lower in the left slot.
                string a = Shown(Card(k).gameObject), b = Shown(Card(k + 6).gameObject);
                Assert.True(a[1] == b[1] && a[0] < b[0], a + " " + b);
            }

            // Pressing slot 0 and then slot 1 is not a pair, so it sounds "miss", sets no "over"
            // flag and keeps the score at 0.
            Press(G + "1/0");
            Assert.Equal("select", audio.oneShot.name);
            Press(G + "1/1");
            Assert.Equal("miss", audio.oneShot.name);
            Assert.False(Card(0).GetComponent<Animator>().GetBool("over"));
            Assert.Equal("0", Label(G + "1/score"));

            // The pair is chosen in reverse order, 6 then 0. It still matches, and the line is
            // centred between the two cards with a width of eight times their distance.
            Press(G + "1/6");
            Press(G + "1/0");
            Assert.True(Card(0).GetComponent<Animator>().GetBool("over") && Card(6).GetComponent<Animator>().GetBool("over"));
            Assert.Equal("match", audio.oneShot.name);
            Assert.Equal("1", Label(G + "1/score"));
            RectTransform line = (RectTransform)game.transform.Find("line");
            Vector3 from = Card(6).position, to = Card(0).position;
            Assert.True(line.gameObject.activeSelf);
            Assert.Equal(Vector3.Lerp(from, to, 0.5f).ToString(), line.position.ToString());
            Assert.Equal(Vector3.Distance(from, to) * 8, line.sizeDelta.x, 3);

            for (int k = 1; k < 6; k++)
            {
                // The "over" panel must stay absent until the sixth match.
                Assert.Null(GameObject.Find(G + "1/over"));
                Press(G + "1/" + k);
                Press(G + "1/" + (k + 6));
            }
            Assert.Equal("6", Label(G + "1/score"));
            Assert.Equal("finish", audio.oneShot.name);
            // Pressing "over" hides the panel, resets the score to 0 and clears every card's
            // "over" flag.
            Press(G + "1/over");
            Assert.Null(GameObject.Find(G + "1/over"));
            Assert.Equal("0", Label(G + "1/score"));
            Assert.False(Card(3).GetComponent<Animator>().GetBool("over"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void MolesRiseWaitAndSinkTheChosenOneShowsTheCorrectNoteAndAHitCountsOnce()
        {
            GameObject game = Open(1);
            btndownmgr mgr = game.GetComponent<btndownmgr>();
            Transform[] moles = Enumerable.Range(0, 6).Select(i => game.transform.Find("dong" + i + "/laoshu")).ToArray();
            Assert.Equal(3, mgr.PicOptions);
            // Cumulative times after opening: at 0.5 s the mole is still rising, at 1.5 s and 2.6
            // s it is up near y 0, at 3.5 s it is sinking, and at 4.1 s the chosen mole shows
            // "note3".
            TestHost.Advance(0.5f);
            Assert.InRange(moles[2].localPosition.y, -250f, -150f);
            TestHost.Advance(1f);
            Assert.InRange(moles[2].localPosition.y, 0f, 10f);
            TestHost.Advance(1.1f);
            Assert.InRange(moles[2].localPosition.y, 0f, 10f);
            TestHost.Advance(0.9f);
            Assert.InRange(moles[2].localPosition.y, -300f, -100f);
            TestHost.Advance(0.6f);
            Assert.Equal("note3", Shown(moles[mgr.randomindex].Find("yinfu").gameObject));

            string hit = G + "2/dong" + mgr.randomindex + "/laoshu";
            Press(hit);
            Assert.Equal("1", Label(G + "2/score"));
            Assert.Equal("hit", Shown(GameObject.Find(hit)));
            Assert.NotNull(GameObject.Find(G + "2/chuizi"));
            // A second hit on the same mole leaves the score at 1.
            Press(hit);
            Assert.Equal("1", Label(G + "2/score"));
            // The hammer's down event removes the hammer object.
            TestHost.Do("call " + G + "2/chuizi hammerevent.hammerdown");
            Assert.Null(GameObject.Find(G + "2/chuizi"));

            // Any mole whose note is not "note3" counts as a miss. It shows "miss" and returns to
            // "mole" 1.3 s later.
            Transform wrong = moles.First(m => Shown(m.Find("yinfu").gameObject) != "note3");
            Press(G + "2/" + wrong.parent.name + "/laoshu");
            Assert.Equal("miss", Shown(wrong.gameObject));
            Assert.Equal("1", Label(G + "2/score"));
            TestHost.Advance(1.3f);
            Assert.Equal("mole", Shown(wrong.gameObject));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SpellAHarpShowsTenShuffledItemsThenGameOverAndRestartShufflesAgain()
        {
            GameObject game = Open(2);
            Transform pieces = game.transform.Find("xiaojian");
            List<string> Play()
            {
                var order = new List<string>();
                for (int i = 0; i < 10; i++)
                {
                    // Single requires exactly one active piece not yet recorded at each step, so a
                    // round fails if no new piece or several new pieces show.
                    order.Add(pieces.Cast<Transform>().Single(t => t.gameObject.activeSelf && !order.Contains(t.name)).name);
                    Assert.Equal(i.ToString(), Label(G + "3/score"));
                    Assert.Null(GameObject.Find(G + "3/gameover"));
                    TestHost.Do("call " + G + "3 SpellAHarp.isplay");
                }
                return order;
            }
            List<string> first = Play();
            Assert.Equal(10, first.Distinct().Count());
            Assert.NotNull(GameObject.Find(G + "3/gameover"));
            Assert.Equal("gameover", game.GetComponent<AudioSource>().oneShot.name);

            // The key's swap flag is set and every piece hidden before the restart, so that the
            // restart is seen to reset both.
            Animator key = game.transform.Find("dajian/d9").GetComponent<Animator>();
            key.SetBool("swap", true);
            foreach (Transform piece in pieces)
            {
                piece.gameObject.SetActive(false);
            }
            Press(G + "3/gameover/restart");
            Assert.False(key.GetBool("swap"));
            // The generator is seeded only in Open, so the second round draws a different order
            // from the first.
            Assert.NotEqual(first, Play());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void KeyboardAppendsLabelsFlipsTheirCaseAndDeletesDownToEmpty()
        {
            Open(3);
            const string K = G + "4/keys/";
            InputField input = GameObject.Find(G + "4/input").GetComponent<InputField>();
            Press(K + "a");
            Press(K + "b");
            // The case toggle relabels itself and the letter keys, so "c" now types "C".
            Press(G + "4/case");
            Assert.Equal("大写", Label(G + "4/case/Text"));
            Assert.Equal("Z", Label(K + "z/Text"));
            Press(K + "c");
            Assert.Equal("abC", input.text);
            Press(G + "4/case");
            Assert.Equal("小写", Label(G + "4/case/Text"));
            Press(K + "c");
            Assert.Equal("abCc", input.text);
            string output = string.Empty;
            // Five deletes are made against four characters. The last one acts on empty text and
            // must leave it empty without output.
            for (int i = 0; i < 5; i++)
            {
                output += Press(G + "4/del");
            }
            Assert.Equal(string.Empty, input.text);
            Assert.Equal(string.Empty, output);
            Assert.Empty(Engine.Errors);
        }
    }
}
