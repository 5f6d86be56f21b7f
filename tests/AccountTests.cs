/*
 * Drives the Login scene through TestHost commands against the server that TestHost.Server
 * returns. It covers sign-in by phone and password, WeChat binding, password reset with a code,
 * creating and picking a child, the loading spinner, failed requests and logout. Before each test
 * the constructor resets the engine, starts the server, loads the scene, calls OneApp.oneset and
 * waits 0.4 s. SignIn types the credentials, calls UILogin.OnBtnLogin and polls until the panel's
 * shown text holds a marker. PlayerPrefs written by sign-in survive TestHost.Restart, and the
 * restart tests rely on that.
 */
using RENRITIA.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Sign-in and child profiles on the Login screen, against the lesson server stand-in.</summary>
    [Collection("engine")]
    public class AccountTests
    {
        /// <summary>
        /// The account every test signs in with; with password 123456 it lists two kids.
        /// </summary>
        const string Phone = "13800000000";
        /// <summary>
        /// Kept so tests can read the last code the server issued for a phone, read the forms
        /// posted to it, or dispose it so requests fail.
        /// </summary>
        readonly Server.LessonServer server;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test, and the
        /// "engine" collection keeps these tests from running in parallel on the one engine.
        /// </summary>
        public AccountTests()
        {
            TestHost.Reset();
            server = TestHost.Server();
            TestHost.Load("Login");
            TestHost.Do("call MainCanvas/OnePanel(Clone) OneApp.oneset", "wait 0.4");
        }

        /// <summary>
        /// GameObject.Find only finds active objects, so this throws unless the tip has been shown.
        /// </summary>
        static string Tip()
        {
            return GameObject.Find("MainCanvas/Panel/Tips/Text").GetComponent<Text>().text;
        }

        /// <summary>Signs in and waits until the panel shows the reply's effect.</summary>
        string SignIn(string password, string shownThen = "Cell1/Name")
        {
            TestHost.Do("type MainCanvas/Panel/LoginForm/Username " + Phone, "type MainCanvas/Panel/LoginForm/Password " + password,
                "call MainCanvas/Panel UILogin.OnBtnLogin");
            // Returns the panel's shown text once it contains shownThen; the default waits until
            // the second kid's cell exists, and the error cases pass the expected tip text
            // instead.
            return TestHost.UntilShown("MainCanvas/Panel", shownThen);
        }

        [Fact]
        public void SignInWithPhoneShowsTheKidsAndIsKeptForTheNextStart()
        {
            // An empty password must show the empty-fields tip and put its Animator in the
            // login_tips state.
            SignIn(string.Empty, "用户名或者密码不能为空");
            Assert.Equal("用户名或者密码不能为空", Tip());
            Assert.Equal("login_tips", GameObject.Find("MainCanvas/Panel/Tips").GetComponent<Animator>().state);
            // A wrong password gets a different tip from the server's reply.
            SignIn("654321", "用户名或者密码错误");
            Assert.Equal("用户名或者密码错误", Tip());

            string shown = SignIn("123456");
            Assert.Contains("UserList/List/Content/Cell0/Name \"小明\"", shown);
            Assert.Contains("UserList/List/Content/Cell1/Name \"小红\"", shown);
            Assert.Contains("UserList/Btnlist/Button", shown);
            // With kids listed, the no-kids tip must be absent.
            Assert.DoesNotContain("UserList/Tips", shown);
            // A successful sign-in stores the phone and the login type for the next start.
            Assert.Equal(Phone, PlayerPrefs.GetString("username"));
            Assert.Equal("Login", PlayerPrefs.GetString("type"));

            // Restart reloads Login with PlayerPrefs kept, so the stored account signs in without
            // typing and the kids are listed again.
            TestHost.Restart("Login");
            shown = TestHost.UntilShown("MainCanvas/Panel", "Cell1/Name");
            Assert.Contains("Cell1/Name \"小红\"", shown);
            Assert.Equal("123456", PlayerPrefs.GetString("password"));
        }

        [Fact]
        public void WeChatGuestGetsTheBindPanelAndBindingShowsTheKids()
        {
            // WeChat sign-in for an account with no bound phone opens the bind panel's phone field
            // and stores the type "wechat".
            TestHost.Do("call MainCanvas/Panel UILogin.OnWeChat");
            string shown = TestHost.UntilShown("MainCanvas/Panel", "WeChat/Tel");
            Assert.Contains("MainCanvas/Panel/WeChat/Tel", shown);
            Assert.Equal("wechat", PlayerPrefs.GetString("type"));

            // Asking for a code starts a countdown on the button, and the wait ends once its text
            // starts with 8, when it must read 89s.
            TestHost.Do("type MainCanvas/Panel/WeChat/Tel 13900000000", "call MainCanvas/Panel UILogin.getwechatcode");
            Assert.Contains("WeChat/GetCode/Text \"89s\"", TestHost.UntilShown(null, "GetCode/Text \"8"));
            // The reset form's code button, though unused here, reads the same count.
            Assert.Equal("89s", GameObject.Find("MainCanvas/Panel").transform.Find("ResetForm/GetCode/Text").GetComponent<Text>().text);

            // The code is read back from the server, and mismatched passwords must stop the bind
            // with the mismatch tip.
            TestHost.Do("type MainCanvas/Panel/WeChat/Code " + server.LastCode("13900000000"), "type MainCanvas/Panel/WeChat/Password1 abc", "type MainCanvas/Panel/WeChat/Password2 abd",
                "call MainCanvas/Panel UILogin.bandingtel", "wait 0.1");
            Assert.Contains("两次输入的密码不相同，请重新输入", TestHost.Show());

            // Matching passwords bind the phone, and this account has no kids, so the no-kids tip
            // and the add button appear.
            TestHost.Do("type MainCanvas/Panel/WeChat/Password2 abc", "call MainCanvas/Panel UILogin.bandingtel");
            shown = TestHost.UntilShown("MainCanvas/Panel", "UserList/Tips");
            Assert.Contains("MainCanvas/Panel/UserList/Tips", shown);
            Assert.Contains("MainCanvas/Panel/UserList/Btnlist/Button", shown);

            // After a restart the WeChat login goes straight to the empty kid list, not back to
            // the bind panel.
            TestHost.Restart("Login");
            shown = TestHost.UntilShown("MainCanvas/Panel", "UserList/Tips");
            Assert.Contains("MainCanvas/Panel/UserList/Tips", shown);
            Assert.DoesNotContain("WeChat/Tel", shown);
        }

        [Fact]
        public void ForgottenPasswordIsResetWithACode()
        {
            // wjmm opens the reset form, and its code request counts down like the WeChat one.
            TestHost.Do("call MainCanvas/Panel/BTN LoginMgr.wjmm", "type MainCanvas/Panel/ResetForm/Tel " + Phone,
                "call MainCanvas/Panel UILogin.getpswdcode");
            TestHost.UntilShown(null, "ResetForm/GetCode/Text \"8");
            TestHost.Do("type MainCanvas/Panel/ResetForm/Code " + server.LastCode(Phone), "type MainCanvas/Panel/ResetForm/Password1 new1",
                "type MainCanvas/Panel/ResetForm/Password2 new2", "call MainCanvas/Panel UILogin.resetpassword");
            Assert.Contains("两次输入的密码不相同，请重新输入", TestHost.Show());

            // Matching passwords close the reset form and return to the login form, and the new
            // password then signs in.
            TestHost.Do("type MainCanvas/Panel/ResetForm/Password2 new1", "call MainCanvas/Panel UILogin.resetpassword");
            TestHost.Until(() => !TestHost.Show().Contains("ResetForm"));
            string shown = TestHost.Show("MainCanvas/Panel");
            Assert.Contains("MainCanvas/Panel/LoginForm", shown);
            Assert.DoesNotContain("ResetForm", shown);

            Assert.Contains("Cell0/Name \"小明\"", SignIn("new1"));
        }

        [Fact]
        public void NewChildIsCreatedFromTheBirthdayPickersAndListed()
        {
            SignIn("123456");
            // The add button opens Userinfo, whose zero-based pickers hold 30 years, 12 months and
            // 31 days, with the last cells at 29, 11 and 30.
            TestHost.Do("call MainCanvas/Panel/UserList/Btnlist/Button Button.onClick");
            string shown = TestHost.Show("MainCanvas/Panel/Userinfo");
            Assert.Contains("Year/Content/Cell29/Text", shown);
            Assert.Contains("Month/Content/Cell11/Text \"12月\"", shown);
            Assert.Contains("Day/Content/Cell30/Text \"31日\"", shown);

            // Creating without a name is refused with the name tip.
            TestHost.Do("call MainCanvas/Panel UILogin.creation");
            Assert.Contains("请输入姓名", TestHost.Show());

            // Year cell 0 is this year and the cells count back, so year cell 5, month cell 2 and
            // day cell 8 give this year minus 5, 03 and 09.
            int year = System.DateTime.Now.Year - 5;
            TestHost.Do("call MainCanvas/Panel/Userinfo/Year/Content/Cell5 Timerloop.btndown", "call MainCanvas/Panel/Userinfo/Month/Content/Cell2 Timerloop.btndown",
                "call MainCanvas/Panel/Userinfo/Day/Content/Cell8 Timerloop.btndown", "call MainCanvas/Panel UILogin.gettimeday");
            Assert.Contains("Userinfo/Birthday \"" + year + "年03月09日\"", TestHost.Show());

            // With a name the child is created and listed as the third cell, Userinfo closes and
            // the add button is gone.
            TestHost.Do("type MainCanvas/Panel/Userinfo/Name 小刚", "call MainCanvas/Panel UILogin.creation");
            shown = TestHost.UntilShown("MainCanvas/Panel", "Cell2/Name");
            Assert.Contains("Cell2/Name \"小刚\"", shown);
            Assert.DoesNotContain("Userinfo", shown);
            Assert.DoesNotContain("UserList/Btnlist/Button", shown);
            // The newKid form carries the birthday as UILogin.GetTimeStamp of the picked date, and
            // sex "1".
            var posted = server.Posts("index.php/Caldalia/Kid/newKid")[0];
            Assert.Equal(UILogin.GetTimeStamp(new System.DateTime(year, 3, 9)), posted["birthday"]);
            Assert.Equal("1", posted["sex"]);
        }

        [Fact]
        public void PickingAChildLoadsMain()
        {
            SignIn("123456");
            // Tapping the second cell loads Main and records list index 1 and kid id "2".
            TestHost.Do("call MainCanvas/Panel/UserList/List/Content/Cell1 UserItemScrollIndexCallback.OnBtnDown");
            Assert.Equal("Main", Engine.SceneName);
            Assert.Equal(1, Default_C.useridx);
            Assert.Equal("2", Default_C.kid);
        }

        [Fact]
        public void SpinnerShowsWhileARequestIsOut()
        {
            // The spinner and the Loading image must show while the sign-in request is out, and
            // the spinner must go once the reply is in.
            TestHost.Do("type MainCanvas/Panel/LoginForm/Username " + Phone, "type MainCanvas/Panel/LoginForm/Password 123456", "call MainCanvas/Panel UILogin.OnBtnLogin");
            Assert.Contains("MainCanvas/Loading/Spinner", TestHost.Show());
            Assert.True(GameObject.Find("MainCanvas/Loading").GetComponent<Image>().enabled);
            TestHost.Until(() => !TestHost.Show().Contains("Spinner"));
            Assert.DoesNotContain("Spinner", TestHost.Show());
        }

        [Fact]
        public void ARequestWithNoReplyHidesTheSpinnerAndSaysSo()
        {
            // With the server disposed no request is answered, and each call below must show the
            // spinner, hide it and then show the request-failed tip.
            server.Dispose();
            void Fails(params string[] commands)
            {
                TestHost.Do(commands);
                Assert.Contains("Loading/Spinner", TestHost.Show());
                TestHost.Until(() => !TestHost.Show().Contains("Spinner"));
                Assert.Contains("MainCanvas/Tips(Clone)/Text \"请求失败，请重试\"", TestHost.Show());
            }
            Fails("type MainCanvas/Panel/LoginForm/Username " + Phone, "type MainCanvas/Panel/LoginForm/Password 123456", "call MainCanvas/Panel UILogin.OnBtnLogin");
            // getuserlist is called without signing in, so the list request fails on its own.
            Fails("call MainCanvas/Panel UILogin.getuserlist");
            Fails("call MainCanvas/Panel/BTN LoginMgr.wjmm", "type MainCanvas/Panel/ResetForm/Password1 new1", "type MainCanvas/Panel/ResetForm/Password2 new1",
                "call MainCanvas/Panel UILogin.resetpassword");
            Fails("call MainCanvas/Panel/BTN LoginMgr.setwechat", "type MainCanvas/Panel/WeChat/Password1 abc", "type MainCanvas/Panel/WeChat/Password2 abc",
                "call MainCanvas/Panel UILogin.bandingtel");
            // None of the four failures may log an engine error.
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LogoutPostsTheLogAndShowsTheFormWithThePhone()
        {
            SignIn("123456");
            // Logout posts a log entry to Trend/post, sets Default_C.OneLogin and returns to the
            // login form with the phone filled in and the kid list gone.
            TestHost.Do("call MainCanvas/Panel UILogin.logout");
            TestHost.Until(() => server.Posts("index.php/Dmkid/Trend/post").Count > 0);
            // An input field's value is shown in brackets, where labels are shown in quotes.
            string shown = TestHost.UntilShown("MainCanvas/Panel", "LoginForm/Username [" + Phone);
            Assert.True(Default_C.OneLogin);
            Assert.Contains("MainCanvas/Panel/LoginForm/Username [" + Phone + "]", shown);
            Assert.DoesNotContain("UserList", shown);
            Assert.Equal("注销", server.Posts("index.php/Dmkid/Trend/post")[0]["title"]);
        }
    }
}
