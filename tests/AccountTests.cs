using UnityEngine.UI;
using Xunit;

/// <summary>Register, phone login, auto-login, logout and password reset against the course server's replacement.</summary>
public class AccountTests
{
    static string Prompt(string page) { return App.Text(page + "/curPrompt/promptText"); }

    [Fact]
    public void ANewUserRegistersBySmsCodeAndHomeShowsTheCutNickname()
    {
        App.StartHome();
        App.Register("小明同学");
        Assert.Equal("注册成功", App.Text("FadePrompt/prompt"));
        Assert.False(App.Shows(ViewIndex.Register));
        // Home cuts a nickname longer than three characters to three plus dots; the user row with
        // id 5 holds "1" after sign-up.
        Assert.Equal("小明同...", App.Text("Home/nickName"));
        Assert.Equal("1", DBHelper.DynamicQuery<User>(5).Status);
    }

    [Fact]
    public void RegisterChecksEachFieldBeforeItSendsAndShowsTheServersAnswers()
    {
        App.StartHome();
        App.Do("click Home/messageBtn", "click LoginPrompt/goLoginBtn", "click Login/createAccountBtn", "click Register/confirmBtn");
        Assert.Equal("请输入昵称", Prompt("Register"));
        App.Do("type Register/nicknameInput 小红", "type Register/phoneInput 12345", "click Register/confirmBtn");
        Assert.Equal("手机号格式不正确", Prompt("Register"));
        string phone = App.NewPhone();
        App.Do("type Register/phoneInput " + phone, "click Register/confirmBtn");
        Assert.Equal("请输入密码", Prompt("Register"));
        App.Do("type Register/passwordInput a1", "type Register/confirmPasswordInput a2", "click Register/confirmBtn");
        Assert.Equal("两次输入的密码不一致", Prompt("Register"));
        App.Do("type Register/confirmPasswordInput a1", "click Register/confirmBtn");
        Assert.Equal("请阅读并同意用户协议", Prompt("Register"));
        App.Do("toggle Register/agreeToggle on", "click Register/confirmBtn");
        Assert.Equal("请输入验证码", Prompt("Register"));
        string code = App.Code("click Register/smsBtn");
        Assert.Equal("验证码已发送，请查看短信", Prompt("Register"));
        // Types a six-digit code that surely differs from the sent one: 111111 if the sent code is
        // 000000, else 000000.
        App.Do("type Register/smsInput " + (code == "000000" ? "111111" : "000000"), "click Register/confirmBtn");
        Assert.Equal("验证码错误", Prompt("Register"));

        App.Do("click Register/serviceBtn");
        Assert.StartsWith("用户协议", App.Text("Service/content"));
        App.Do("back", "click Register/privacyBtn");
        Assert.StartsWith("隐私政策", App.Text("Policy/content"));
        App.Do("back", "type Register/smsInput " + code, "click Register/confirmBtn");
        Assert.True(App.Shows(ViewIndex.FadePrompt));

        // Signs out and returns to Register with the same phone; asking for a code is refused
        // because that phone is already registered.
        App.Do("click Home/avatarBtn", "click PersonalCenter/logoutBtn", "click Home/avatarBtn", "click LoginPrompt/goLoginBtn",
            "click Login/createAccountBtn", "type Register/phoneInput " + phone, "click Register/smsBtn");
        Assert.Equal("该手机号已注册", Prompt("Register"));
    }

    [Fact]
    public void PhoneLoginSignsInLastsToTheNextStartAndLogsOut()
    {
        App.StartHome();
        string phone = App.Register("Alexander");
        App.Do("click Home/avatarBtn", "click PersonalCenter/logoutBtn");
        Assert.Equal("游客", App.Text("Home/nickName"));

        // Starting again on the same data folder in English: the signed-out state was kept, and
        // the guest name now shows in English.
        App.StartHome("en_US.UTF-8", App.DataPath);
        Assert.Equal("Visitor", App.Text("Home/nickName"));
        string sent = App.Printed(() => App.Login(phone));
        // The login request must carry the device's unique identifier as deviceToken.
        Assert.Contains("\"deviceToken\":\"" + UnityEngine.SystemInfo.deviceUniqueIdentifier + "\"", sent);
        Assert.Equal("Ale...", App.Text("Home/nickName"));
        Assert.Equal("touxiang_04.png", App.Get<Image>("Home/avatarImg").sprite.texture.name);

        // Restarting the server on its kept state and the app on the same data folder checks that
        // the sign-in survives both.
        App.RestartServer();
        App.StartHome("en_US.UTF-8", App.DataPath);
        Assert.Equal("Ale...", App.Text("Home/nickName"));
        App.Do("click Home/avatarBtn");
        Assert.True(App.Shows(ViewIndex.PersonalCenter));
        Assert.Equal(phone, App.Text("PersonalCenter/phone"));
        App.Do("click PersonalCenter/logoutBtn");
        Assert.Equal("Visitor", App.Text("Home/nickName"));
        App.StartHome("en_US.UTF-8", App.DataPath);
        Assert.Equal("Visitor", App.Text("Home/nickName"));
    }

    [Fact]
    public void LoginChecksItsFieldsAndShowsTheServersRefusals()
    {
        App.StartHome();
        App.Do("click Home/avatarBtn", "click LoginPrompt/goLoginBtn", "click Login/loginBtn");
        Assert.Equal("请输入账号", Prompt("Login"));
        // A seven-digit account is rejected as a malformed phone number.
        App.Do("type Login/account 2345678", "click Login/loginBtn");
        Assert.Equal("手机号格式不正确", Prompt("Login"));
        App.Do("type Login/account " + App.NewPhone(), "click Login/loginBtn");
        Assert.Equal("请输入密码", Prompt("Login"));
        App.Do("type Login/password abc123", "click Login/loginBtn");
        // A well-formed phone that was never registered is refused by the server.
        Assert.Equal("该手机号未注册", Prompt("Login"));
        App.Do("click Login/returnBtn");

        string phone = App.Register();
        App.Do("click Home/avatarBtn", "click PersonalCenter/logoutBtn");
        // A wrong password for a registered phone is refused, and Home still shows the guest.
        App.Login(phone, "wrong1");
        Assert.Equal("账号或密码错误", Prompt("Login"));
        Assert.Equal("游客", App.Text("Home/nickName"));
    }

    [Fact]
    public void APasswordIsResetBySmsCodeAndTheNewOneSignsIn()
    {
        App.StartHome();
        string phone = App.Register("小红");
        App.Do("click Home/avatarBtn", "click PersonalCenter/logoutBtn", "click Home/avatarBtn", "click LoginPrompt/goLoginBtn",
            "click Login/forgetPasswordBtn", "type Password/phoneInput " + App.NewPhone(), "click Password/smsBtn");
        Assert.Equal("该手机号未注册", Prompt("Password"));
        App.Do("type Password/phoneInput " + phone);
        string code = App.Code("click Password/smsBtn");
        App.Do("type Password/smsInput " + code, "type Password/passwordInput new456",
            "type Password/confirmPasswordInput new456", "click Password/confirmBtn");
        Assert.Equal("密码设置成功", App.Text("FadePrompt/prompt"));
        // Waits two seconds, then leaves the Login page for Home, where App.Login starts.
        App.Do("wait 2", "click Login/returnBtn");

        // The old password no longer signs in; the new one does.
        App.Login(phone, "abc123");
        Assert.Equal("账号或密码错误", Prompt("Login"));
        App.Do("type Login/password new456", "click Login/loginBtn");
        Assert.Equal("小红", App.Text("Home/nickName"));
    }
}
