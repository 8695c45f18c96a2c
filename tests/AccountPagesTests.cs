/*
 * Drives the app as a signed-in user through App's scripted commands and checks the pages it
 * reaches: the message list and a message's detail, the English message list, and the personal
 * centre's nickname, avatar and text pages. Each test starts a fresh app with StartHome and
 * registers a new user first. The nickname and avatar checks read the local user table through
 * DBHelper. They then start the app again on the same data folder, so the values must survive a
 * restart.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Messages, the personal centre and the support phone for a signed-in user.</summary>
public class AccountPagesTests
{
    [Fact]
    public void MessagesListTheSystemMessagesAndOpenTheirPage()
    {
        App.StartHome();
        App.Register();
        App.Do("click Home/messageBtn");
        Assert.True(App.Shows(ViewIndex.Message));
        // A new user has three system messages and no order messages, so the empty-orders image
        // shows.
        Assert.Equal(3, App.Get<Transform>("Message/systemMessageParent").childCount);
        Assert.Equal(0, App.Get<Transform>("Message/orderMessageParent").childCount);
        Assert.True(App.Get<Transform>("Message/noOrderDataImage").gameObject.activeSelf);
        Assert.Equal("欢迎来到学汉字", App.Text("MessageItem/messageName#1"));

        App.Do("click MessageItem/messageBtn#1");
        Assert.True(App.Shows(ViewIndex.MessageDetail));
        Assert.Equal("系统消息", App.Text("MessageDetail/title"));
        Assert.Equal("欢迎来到学汉字", App.Text("MessageDetail/systemTitle"));
        Assert.Equal("每天学几个字，慢慢就会读书写字了。", App.Text("MessageDetail/content"));
    }

    [Fact]
    public void EnglishListsOnlyTheMessagesWithEnglishText()
    {
        // Under en_US only messages with English text are listed; the test expects two, with the
        // title cut to its first 14 characters plus three dots.
        App.StartHome("en_US.UTF-8");
        App.Register("Ann");
        App.Do("click Home/messageBtn");
        Assert.Equal(2, App.Get<Transform>("Message/systemMessageParent").childCount);
        Assert.Equal("Welcome to Lea...", App.Text("MessageItem/messageName#1"));
        App.Do("click MessageItem/messageBtn#2");
        Assert.Equal("Grade 4 has a new course on the weather.", App.Text("MessageDetail/content"));
    }

    [Fact]
    public void ThePersonalCentreChangesTheNicknameAndTheAvatarAndShowsItsPages()
    {
        App.StartHome();
        string phone = App.Register("小明");
        App.Do("click Home/avatarBtn");
        Assert.Equal("小明", App.Text("PersonalCenter/nickName"));
        App.Do("click PersonalCenter/avatarBtn", "type PersonalInfo/nicknameInput 大明", "click PersonalInfo/returnBtn");
        Assert.Equal("大明", DBHelper.DynamicQuery<User>(11).Status);
        Assert.True(App.Shows(ViewIndex.PersonalCenter));
        Assert.Equal("大明", App.Text("PersonalCenter/nickName"));

        App.Do("click PersonalCenter/avatarBtn", "click PersonalInfo/avatarBtn");
        // The avatar picker opens with avatar 04 selected, the avatar a new user gets.
        Assert.True(App.Get<Toggle>("PersonalAvatar/avatarToggle04").isOn);
        App.Do("toggle PersonalAvatar/avatarToggle02 on", "click PersonalAvatar/confirmBtn");
        Assert.False(App.Get<Toggle>("PersonalAvatar/avatarToggle04").isOn);
        Assert.False(App.Shows(ViewIndex.PersonalAvatar));
        Assert.EndsWith("/img/touxiang_02.png", DBHelper.DynamicQuery<User>(4).Status);
        Assert.Equal("touxiang_02.png", App.Get<Image>("PersonalInfo/avatarImg").sprite.texture.name);

        App.Do("click PersonalInfo/returnBtn", "click PersonalCenter/policyBtn");
        Assert.StartsWith("用户协议", App.Text("Service/content"));
        App.Do("back", "click PersonalCenter/aboutUsBtn");
        Assert.StartsWith("关于我们", App.Text("AboutUs/content"));
        App.Do("back", "click PersonalCenter/returnBtn");
        Assert.Equal("大明", App.Text("Home/nickName"));

        // Same data folder as before, so this start is the next run on the same phone and must
        // restore the new nickname and avatar.
        App.StartHome(dataPath: App.DataPath);
        Assert.Equal("大明", App.Text("Home/nickName"));
        Assert.Equal("touxiang_02.png", App.Get<Image>("Home/avatarImg").sprite.texture.name);
    }
}
