/*
 * Covers the Login scene: the first-run welcome panel, the tabs that swap the login, reset, WeChat
 * and user-list forms, and the UILogicMgr panel manager with its open and close lifecycle and
 * timed tips. The constructor resets the host and loads Login before each test, so every test
 * starts on a fresh first-run screen. A nested Probe panel appends each lifecycle callback to a
 * string, so tests can compare the order and timing of the calls.
 */
using System.IO;
using RENRITIA.Common;
using RENRITIA.UILogic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The Login screen opening, its tabs and the UI panel manager.</summary>
    [Collection("engine")]
    public class LoginScreenTests
    {
        public LoginScreenTests()
        {
            TestHost.Reset();
            TestHost.Load("Login");
        }

        [Fact]
        public void FirstRunOpensOnePanelAndOnesetClearsTheSavedSignIn()
        {
            // In the Show dump, square brackets hold an input field's text; here the username
            // field is still empty.
            Assert.Contains("MainCanvas/OnePanel(Clone)/Text \"欢迎使用\"", TestHost.Show());
            Assert.Contains("MainCanvas/Panel/LoginForm/Username []", TestHost.Show());

            TestHost.Do("call MainCanvas/OnePanel(Clone) OneApp.oneset");
            // 0.4 s of game time lets the welcome panel finish closing before the dump is read.
            TestHost.Advance(0.4f);

            Assert.DoesNotContain("OnePanel", TestHost.Show());
            // oneset writes to userinfo.txt through ES2: oneapp becomes 1 and the saved password
            // becomes empty.
            Assert.Equal(1, ES2.Load<int>("userinfo.txt?tag=oneapp"));
            Assert.Equal(string.Empty, ES2.Load<string>("userinfo.txt?tag=password"));
            Assert.True(File.Exists(Path.Combine(TestHost.Persistent, "userinfo.txt")));

            // The k key press is expected to fill the username field with the test account number.
            TestHost.Do("key k");
            Assert.Contains("MainCanvas/Panel/LoginForm/Username [13800000000]", TestHost.Show());
        }

        [Fact]
        public void SwitchingUserFromAnotherScreenOpensOnTheUserList()
        {
            // These settings mimic a switch-user request from another screen: the type preference,
            // both Default_C flags and one child record. Login then opens straight on the user
            // list, with no form and no welcome panel.
            PlayerPrefs.SetString("type", "Login");
            Default_C.OneLogin = true;
            Default_C.swapuser = true;
            UserData.jsondata = LitJson.JsonMapper.ToObject<LitJson.JsonData[]>("[{\"kid\":\"7\",\"name\":\"小明\"}]");
            TestHost.Load("Login");
            TestHost.Advance(0.4f);

            string shown = TestHost.Show("MainCanvas/Panel");
            Assert.Contains("UserList/List/Content/Cell0/Name \"小明\"", shown);
            Assert.DoesNotContain("LoginForm", shown);
            Assert.DoesNotContain("OnePanel", TestHost.Show());
        }

        [Fact]
        public void TabsSwitchThePanelsAndTheHighlightedButton()
        {
            Image[] tabs = { GameObject.Find("MainCanvas/Panel/BTN/Login").GetComponent<Image>(), GameObject.Find("MainCanvas/Panel/BTN/Reset").GetComponent<Image>() };

            TestHost.Do("call MainCanvas/Panel/BTN LoginMgr.wjmm");
            string shown = TestHost.Show("MainCanvas/Panel");
            Assert.Contains("MainCanvas/Panel/ResetForm/Tel", shown);
            Assert.DoesNotContain("LoginForm", shown);
            // The selected tab is the one carrying a material; the other has none.
            Assert.True(tabs[0].material == null && tabs[1].material != null);

            TestHost.Do("call MainCanvas/Panel/BTN LoginMgr.login");
            Assert.True(tabs[0].material != null && tabs[1].material == null);
            Assert.DoesNotContain("ResetForm", TestHost.Show("MainCanvas/Panel"));

            TestHost.Do("call MainCanvas/Panel/BTN LoginMgr.setwechat");
            shown = TestHost.Show("MainCanvas/Panel");
            Assert.Contains("MainCanvas/Panel/WeChat/Tel", shown);
            // The WeChat form hides the tab bar as well as the login form.
            Assert.DoesNotContain("BTN/Login", shown);
            Assert.DoesNotContain("LoginForm", shown);
        }

        [Fact]
        public void UserListTabAnnouncesTheListAfterADelay()
        {
            UserData.jsondata = LitJson.JsonMapper.ToObject<LitJson.JsonData[]>("[{\"kid\":\"7\",\"name\":\"小明\"}]");
            TestHost.Do("call MainCanvas/Panel/BTN LoginMgr.setuserlist");
            // The list is not built straight away; it appears only after 0.3 s of game time.
            Assert.DoesNotContain("Cell0", TestHost.Show());

            TestHost.Advance(0.3f);
            string shown = TestHost.Show();
            Assert.Contains("MainCanvas/Panel/UserList/List/Content/Cell0/Name \"小明\"", shown);
            Assert.DoesNotContain("UserList/Tips", shown);
        }

        /// <summary>
        /// Probe records each UIBase callback in log. Awake sets uiPanelDesc to "Probe", the same
        /// name the prefab is registered and closed under.
        /// </summary>
        class Probe : UIBase
        {
            public string log = string.Empty;

            void Awake()
            {
                uiPanelDesc = "Probe";
            }

            public override void OnOpenBegin(params object[] args)
            {
                log += "openBegin ";
            }

            public override void OnOpenEnd()
            {
                log += "openEnd ";
            }

            public override void OnCloseBegin()
            {
                log += "closeBegin ";
            }

            public override void OnCloseEnd()
            {
                log += "closeEnd ";
            }
        }

        [Fact]
        public void PanelsOpenOnceUnderTheCanvasAndCloseByNameOrPanel()
        {
            // The factory is registered under Prefabs/UI/Probe, so OpenUI("Probe") builds a fresh
            // Probe from it.
            Engine.RegisterPrefab("Prefabs/UI/Probe", () => new GameObject("Probe").AddComponent<Probe>().gameObject);
            var probe = (Probe)UILogicMgr.Instance.OpenUI("Probe");
            Assert.Equal("MainCanvas", probe.transform.parent.name);
            // A second OpenUI of a panel that is already open returns null instead of opening a
            // second copy.
            Assert.Null(UILogicMgr.Instance.OpenUI("Probe"));
            Assert.Equal("openBegin ", probe.log);
            // OnOpenEnd follows OnOpenBegin after about 0.3 s; 0.31 s leaves a small margin.
            TestHost.Advance(0.31f);
            Assert.Equal("openBegin openEnd ", probe.log);

            UILogicMgr.Instance.CloseUI(probe);
            TestHost.Advance(0.31f);
            Assert.Equal("openBegin openEnd closeBegin closeEnd ", probe.log);
            // A destroyed Unity object compares equal to null, which shows the panel is gone after
            // closing.
            Assert.True(probe == null);

            var again = (Probe)UILogicMgr.Instance.OpenUI("Probe");
            UILogicMgr.Instance.CloseUI("Probe");
            // Closing by name before the open finished means OnOpenEnd is never logged.
            Assert.Equal("openBegin closeBegin ", again.log);
            TestHost.Advance(0.31f);
            Assert.True(again == null);
            // A name with no registered prefab makes OpenUI return null.
            Assert.Null(UILogicMgr.Instance.OpenUI("Missing"));
        }

        [Fact]
        public void TipShowsItsTextForAboutOnePointTwoSeconds()
        {
            UILogicMgr.Instance.ShowTip("请输入姓名");
            TestHost.Advance(1.1f);
            // The tip is still shown at 1.1 s and gone by 1.3 s.
            Assert.Contains("MainCanvas/Tips(Clone)/Text \"请输入姓名\"", TestHost.Show());
            TestHost.Advance(0.2f);
            Assert.DoesNotContain("Tips(Clone)", TestHost.Show());
        }
    }
}
