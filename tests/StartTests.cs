/*
 * Starts the app and checks the jobs that need no server: the splash, locale texts, back
 * navigation, stored settings, click feedback, coming-soon and sign-in prompts, the prompt message
 * and the log file. App.Start shows the splash, while App.StartHome goes straight to Home. Passing
 * a data path to StartHome keeps stored settings across a restart.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start and the jobs that need no server: jobs 1–7, 23 and 24.</summary>
public class StartTests
{
    /// <summary>
    /// Read fresh on each use, so it reflects the current scene after each restart.
    /// </summary>
    static string Nickname { get { return App.Get<Text>("Home/nickName").text; } }

    [Fact]
    public void SplashThenHomeAsAVisitorWithTheMusicAtItsStoredVolume()
    {
        App.Start();
        // The splash is still up at 8 s and gone by 9 s, when Home shows the visitor nickname.
        App.Do("wait 8");
        Assert.True(App.Shows(ViewIndex.Start));
        App.Do("wait 1");
        Assert.False(App.Shows(ViewIndex.Start));
        Assert.True(App.Shows(ViewIndex.Home));
        Assert.Equal("游客", Nickname);
        Assert.Equal("0", DBHelper.DynamicQuery<User>(5).Status);
        AudioSource music = AudioManager.Instance.bgAudioSource;
        Assert.True(music.isPlaying);
        // Music plays at full volume on a start without stored settings.
        Assert.Equal(1f, music.volume);
    }

    [Fact]
    public void TextsFollowTheLocale()
    {
        App.StartHome("zh_TW.UTF-8");
        Assert.Equal("遊客", Nickname);
        // A second StartHome restarts the scene under the English locale, where the "3010" text
        // reads "Home".
        App.StartHome("en_US.UTF-8");
        Assert.Equal("Visitor", Nickname);
        Assert.Equal("Home", App.Get<Text>("Home/3010").text);
    }

    [Fact]
    public void BackClosesTheTopPageAndHomeRefreshesAfterTheLast()
    {
        App.StartHome();
        App.Do("click Home/settingBtn");
        // "open Register" pushes Register onto Setting, and "back" pops it. The second back
        // empties the stack, and the nickname reset to "游客" proves that Home refreshed.
        App.Do("open Register");
        App.Do("back");
        Assert.True(App.Shows(ViewIndex.Setting));
        Assert.False(App.Shows(ViewIndex.Register));
        App.Get<Text>("Home/nickName").text = "";
        App.Do("back");
        Assert.False(App.Shows(ViewIndex.Setting));
        Assert.Equal("游客", Nickname);
    }

    [Fact]
    public void SettingsMoveTheMusicAtOnceAndLastAfterARestart()
    {
        App.StartHome();
        AudioSource music = AudioManager.Instance.bgAudioSource;
        App.Do("click Home/settingBtn");
        // musicOpenBtn mutes the music at once. volumeOpenBtn turns off click sounds, as the click
        // test shows. musicSlider sets the music volume, while volumnSlider is stored separately.
        App.Do("click Setting/musicOpenBtn");
        Assert.True(music.mute);
        App.Do("click Setting/volumeOpenBtn");
        App.Do("drag Setting/musicSlider 0.3");
        App.Do("drag Setting/volumnSlider 0.6");
        Assert.Equal(0.3f, music.volume, 3);

        // Reusing App.DataPath restores the mute, the 0.3 music volume, both close buttons and the
        // 0.6 slider.
        App.StartHome(dataPath: App.DataPath);
        music = AudioManager.Instance.bgAudioSource;
        Assert.True(music.mute);
        Assert.Equal(0.3f, music.volume, 3);
        App.Do("click Home/settingBtn");
        Assert.True(App.Get<Button>("Setting/musicCloseBtn").gameObject.activeSelf);
        Assert.True(App.Get<Button>("Setting/volumeCloseBtn").gameObject.activeSelf);
        Assert.Equal(0.6f, App.Get<Slider>("Setting/volumnSlider").value, 3);
    }

    [Fact]
    public void AClickScalesItsButtonUpAndBackAndClicksOnlyWithSoundOn()
    {
        App.StartHome();
        Transform button = App.Get<Button>("Home/settingBtn").transform;
        // Printed captures the output of the click. The button starts growing at once, passes 1.05
        // by 0.1 s and is back at exactly one by 0.5 s.
        string printed = App.Printed(() => App.Do("click Home/settingBtn"));
        Assert.Contains("play click once at volume 1", printed);
        Assert.True(button.localScale.x > 1f);
        App.Do("wait 0.1");
        Assert.True(button.localScale.x > 1.05f);
        App.Do("wait 0.4");
        Assert.Equal(Vector3.one, button.localScale);

        App.Do("click Setting/volumeOpenBtn");
        // With click sound off, returnBtn plays nothing.
        printed = App.Printed(() => App.Do("click Setting/returnBtn"));
        Assert.DoesNotContain("play click", printed);
    }

    [Fact]
    public void ComingSoonButtonsShowTheirPromptForASecondAndAHalf()
    {
        App.StartHome();
        // Each of these three buttons shows the coming-soon fade prompt, and the prompt is gone
        // after 1.5 s.
        foreach (string button in new[] { "worldChallengeBtn", "courseBtn06", "wonderfulBtn" })
        {
            App.Do("click Home/" + button);
            Assert.True(App.Shows(ViewIndex.FadePrompt));
            Assert.Equal("敬请期待", App.Get<Text>("FadePrompt/prompt").text);
            App.Do("wait 1.5");
            Assert.False(App.Shows(ViewIndex.FadePrompt));
        }
    }

    [Fact]
    public void AVisitorIsAskedToSignInAndThePromptClosesOrOpensLogin()
    {
        App.StartHome();
        // A visitor's message click opens the sign-in prompt instead of Message. returnBtn only
        // closes the prompt, while goLoginBtn closes it and opens Login.
        App.Do("click Home/messageBtn");
        Assert.True(App.Shows(ViewIndex.LoginPrompt));
        Assert.False(App.Shows(ViewIndex.Message));
        App.Do("click LoginPrompt/returnBtn");
        Assert.False(App.Shows(ViewIndex.LoginPrompt));

        App.Do("click Home/avatarBtn");
        Assert.False(App.Shows(ViewIndex.PersonalCenter));
        App.Do("click LoginPrompt/goLoginBtn");
        Assert.False(App.Shows(ViewIndex.LoginPrompt));
        Assert.True(App.Shows(ViewIndex.Login));
    }

    [Fact]
    public void PromptViewShowsTheCallersMessage()
    {
        App.StartHome();
        // Msg must be set before the page opens, because the page shows the value present at
        // opening.
        PromptHelper.Msg = "请确认";
        App.Do("open Prompt");
        Assert.Equal("请确认", App.Get<Text>("/Prompt/prompt").text);
    }

    [Fact]
    public void OutLogWritesEveryLineAndShowsErrorsOnScreen()
    {
        // Both lines go to outlog.txt, but only the error is drawn on screen with a "gui: "
        // prefix. The 0.1 s wait lets the screen draw.
        App.Start();
        Debug.Log("a plain line");
        Debug.LogError("a broken thing");
        App.Do("wait 0.1");
        string log = File.ReadAllText("outlog.txt");
        Assert.Contains("a plain line", log);
        Assert.Contains("a broken thing", log);
        Assert.Contains("gui: a broken thing", App.Screen);
        Assert.DoesNotContain("gui: a plain line", App.Screen);
    }
}
