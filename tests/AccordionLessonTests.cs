/*
 * Opens the accordion lesson and checks what it fills from lesson data: the intro text, the three
 * syllabus entries and the song clip. It then checks that showing level 2 and lifting syllabus
 * entry 1 step the syllabus to its last page.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("engine")]
    public class AccordionLessonTests
    {
        [Fact]
        public void OpeningFillsTheIntroLoadsTheSongAndTheSyllabusPagesStepToTheLast()
        {
            Lesson.Open("sfq", "sfq");
            Assert.Equal("认识手风琴，学会拉风箱。", Lesson.At("ketanjianjie/feiting/Image/jianjieText").GetComponent<Text>().text);
            Assert.Equal(new[] { "认识手风琴", "背琴", "拉风箱" }, Lesson.LiftTexts("jiaoxuedagang"));
            Assert.Equal("sfqvolume1course1gqtzsong", Lesson.At("").GetComponent<AudioSource>().clip.name);

            TestHost.Do(Lesson.Mgr + "sfqPlaygamemgr.lvshow 2", Lesson.Mgr + "sfqPlaygamemgr.jxdgliftbtn 1");
            Assert.Equal(2, Lesson.Width(Lesson.Syllabus));
            // On the last of the two pages only the left arrow exists, so there is no page further
            // right.
            Assert.True(Lesson.At(Lesson.Syllabus + "/jxdgliftlist/jxdgl") && !Lesson.At(Lesson.Syllabus + "/jxdgliftlist/jxdgr"));
            Assert.Empty(Engine.Errors);
        }
    }
}
