/*
 * Checks the app's calls out to the device and its web views: WeChat sign-in and phone binding,
 * sharing, dialling support, the mall's payment pages, the world challenge's mini game, the back
 * key, and the plug-in calls of PayManager and ShareManager. Most device-side checks capture what
 * was printed while a command ran, through App.Printed, and look for the expected call in it. The
 * web pages come from the local course server that App starts.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The device side and the web view: WeChat sign-in, share, the support call, mall and pay, world challenge, mini game.</summary>
public class DeviceTests
{
    static string Prompt(string page) { return App.Text(page + "/curPrompt/promptText"); }

    [Fact]
    public void WeChatSignInBindsAPhoneOnceThenSignsInAndTheAppsOwnNicknameWins()
    {
        // The WeChat account for this run is set before the app starts; the test expects its
        // WeChat nickname 爱丽丝 on Home.
        Environment.SetEnvironmentVariable("WECHAT_ACCOUNT", "wx_alice");
        App.StartHome();
        App.Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/wechatLoginBtn");
        Assert.True(App.Shows(ViewIndex.BindPhone));
        App.Do("click BindPhone/smsBtn");
        Assert.Equal("请输入手机号", Prompt("BindPhone"));
        App.Do("type BindPhone/phoneInput 1234", "click BindPhone/confirmBtn");
        Assert.Equal("手机号格式不正确", Prompt("BindPhone"));
        string phone = App.NewPhone();
        App.Do("type BindPhone/phoneInput " + phone, "click BindPhone/confirmBtn");
        Assert.Equal("请输入验证码", Prompt("BindPhone"));
        App.Do("type BindPhone/smsInput 12ab", "click BindPhone/confirmBtn");
        // The code must be six digits; letters get their own prompt.
        Assert.Equal("验证码为6位数字", Prompt("BindPhone"));
        string code = App.Code("click BindPhone/smsBtn");
        App.Do("type BindPhone/smsInput " + code, "click BindPhone/confirmBtn");
        Assert.False(App.Shows(ViewIndex.BindPhone));
        Assert.Equal("登录成功", App.Text("FadePrompt/prompt"));
        Assert.Equal("爱丽丝", App.Text("Home/nickName"));

        App.Do("click Home/avatarBtn", "click PersonalCenter/logoutBtn", "click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/wechatLoginBtn");
        // A second WeChat sign-in of an account with a bound phone skips the binding page.
        Assert.False(App.Shows(ViewIndex.BindPhone));
        Assert.Equal("爱丽丝", App.Text("Home/nickName"));
        App.Do("click Home/avatarBtn", "click PersonalCenter/avatarBtn", "type PersonalInfo/nicknameInput 小爱", "click PersonalInfo/returnBtn",
            "click PersonalCenter/returnBtn");

        App.RestartServer();
        App.StartHome(dataPath: App.DataPath);
        Assert.Equal("小爱", App.Text("Home/nickName"));
        App.Do("click Home/avatarBtn", "click PersonalCenter/logoutBtn", "click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/wechatLoginBtn");
        // After a nickname change in the app, a restart of both sides and a new WeChat sign-in
        // keep the app's nickname, not WeChat's; the user row with id 2 holds the bound phone.
        Assert.Equal("小爱", App.Text("Home/nickName"));
        Assert.Equal(phone, DBHelper.DynamicQuery<User>(2).Status);
    }

    [Fact]
    public void ACharacterIsSharedToFriendsAndTheTimelineWithAThumbnail()
    {
        App.StartHome("en_US.UTF-8");
        App.Do("click Home/fontLibBtn", "click CharacterItem#1", "click FontDetail/shareBtn");
        string printed = App.Printed(() => App.Do("click WXShare/sessionBtn"));
        Assert.Contains("to a friend with a ", printed);
        Assert.False(App.Shows(ViewIndex.WXShare));
        Assert.Equal("Shared", App.Text("FadePrompt/prompt"));
        App.Do("click FontDetail/shareBtn");
        Assert.Contains("to the timeline", App.Printed(() => App.Do("click WXShare/timelineBtn")));
    }

    [Fact]
    public void TheSupportPageShowsAndDialsTheNumberItFetched()
    {
        App.StartHome();
        App.Register();
        App.Do("click Home/avatarBtn", "click PersonalCenter/callBtn");
        // The support number shown is the one fetched from the server, and confirming dials it.
        Assert.Equal("4008001234", App.Text("Phone/3610"));
        Assert.Contains("dialer: calling 4008001234", App.Printed(() => App.Do("click Phone/confirmBtn")));
    }

    [Fact]
    public void TheMallPaysIntoTheUnpaidAnswerClosesToHomeAndListsTheOrder()
    {
        App.StartHome();
        App.Register();
        App.Do("click Home/mallBtn");
        UniWebView web = UniWebView.ShownViews.Single();
        // The mall's web view shows in portrait, and its address carries the language, the user id
        // and a random number.
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.Matches(@"/HTML/index\.html\?yuyan=jianti&userid=u\d+&randomValue=\d+$", web.Url);
        App.Do("link 1");
        // The second link press must ask Alipay, which answers that the order is not paid, and the
        // app then shows its cancel-payment prompt.
        Assert.Contains("Alipay: order not paid", App.Printed(() => App.Do("link 1")));
        Assert.Equal("取消支付", App.Text("FadePrompt/prompt"));
        App.Do("wait 1.6");
        Assert.False(App.Shows(ViewIndex.FadePrompt));
        App.Do("link 2");
        Assert.True(App.Shows(ViewIndex.FadePrompt));
        Assert.Equal("取消支付", App.Text("FadePrompt/prompt"));
        App.Do("link 3");
        // The third link closes the mall, leaves no web view shown and turns the screen back to
        // landscape.
        Assert.Empty(UniWebView.ShownViews);
        Assert.False(App.Shows(ViewIndex.Mall));
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);

        App.Do("click Home/messageBtn");
        // The unpaid order now shows in the order messages under its order number.
        Assert.StartsWith("订单 o", App.Text("Message/orderMessageParent/MessageItem/messageName"));
    }

    [Fact]
    public void TheWorldChallengeStartsTheMiniGameForACourseWithWordsAndElseShowsItsPrompt()
    {
        App.StartHome();
        App.Register();
        App.Do("open WorldChallenge", "toggle WorldChallenge/toggle06 on");
        Assert.Equal("六年级", App.Text("WorldChallenge/title"));
        // Grade six lists two challenges; the second shows a prompt that is gone by 3.1 seconds.
        Assert.Equal(2, App.Get<Transform>("WorldChallenge/challengeItemParent").childCount);
        App.Do("click ChallengeItem/challengeBtn#2");
        Assert.True(App.Shows(ViewIndex.ChallengePrompt));
        App.Do("wait 3.1");
        Assert.False(App.Shows(ViewIndex.ChallengePrompt));

        App.Do("toggle WorldChallenge/toggle01 on", "click ChallengeItem/challengeBtn#1");
        Assert.True(App.Shows(ViewIndex.MiniGame));
        // Grade one's first challenge opens the mini game in a web view for course kc001, with the
        // background music paused until the game's link closes it.
        Assert.Matches(@"/H5Game/Lang26/\?courseid=kc001&userid=u\d+&yuyan=jianti$", UniWebView.ShownViews.Single().Url);
        Assert.False(AudioManager.Instance.bgAudioSource.isPlaying);
        App.Do("link 1");
        Assert.False(App.Shows(ViewIndex.MiniGame));
        Assert.True(App.Shows(ViewIndex.WorldChallenge));
        Assert.True(AudioManager.Instance.bgAudioSource.isPlaying);

        UserHelper.Logout();
        App.Do("click ChallengeItem/challengeBtn#1");
        Assert.True(App.Shows(ViewIndex.Login));
    }

    [Fact]
    public void TheBackKeyAsksAShownWebViewAndClosesIt()
    {
        App.StartHome();
        App.Register();
        // The back key with the mall shown closes its web view and the page and restores
        // landscape.
        App.Do("click Home/mallBtn", "back");
        Assert.Empty(UniWebView.ShownViews);
        Assert.False(App.Shows(ViewIndex.Mall));
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
    }

    [Fact]
    public void WebTestLoadsItsPageFromThisMachine()
    {
        App.StartHome();
        App.Do("add WebTest");
        UniWebView web = UniWebView.ShownViews.Single();
        Assert.Equal(3, web.Links.Count);
        Assert.Contains("漢字卡片", web.Links[0].text);
    }

    [Fact]
    public void ThePlugInsPayAndShareCallsReachTheDevice()
    {
        App.StartHome();
        App.Register();
        App.Do("click Home/mallBtn", "link 1");
        // Takes the first query value of the first link's address as the order id: "pay?id=o7&k=1"
        // splits into pay?id, o7, k and 1.
        string order = UniWebView.ShownViews.Single().Links[0].href.Split('=', '&')[1];
        App.Do("link 3");
        string printed = App.Printed(() => App.Do("send PayManager Pay {\"orderRecId\":\"" + order + "\",\"paytype\":\"alipay\"}"));
        Assert.Contains("aliPay(", printed);

        printed = App.Printed(() =>
        {
            ShareManager.Instance.RegisterAppWechat();
            ShareManager.Instance.IsWechatInstalled();
            ShareManager.Instance.ShareImage(ShareManager.WXScene.Timeline, new byte[3], new byte[2]);
            ShareManager.Instance.ShareText(ShareManager.WXScene.Session, "学汉字");
        });
        Assert.Contains("RegisterToWechat(", printed);
        // The printed calls show the timeline scene as 1, the session scene as 0 and byte arrays
        // by their length.
        Assert.Contains("ShareImage(1, byte[3], byte[2])", printed);
        Assert.Contains("ShareText(0, \"学汉字\")", printed);
    }
}
