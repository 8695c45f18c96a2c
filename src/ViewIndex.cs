/// <summary>
/// 页面索引：View.Awake 按此索引把每个页面加入字典，所以每个页面各有一个。
/// </summary>
public enum ViewIndex
{
    /// <summary>
    /// Each name is a page class name without its View suffix (VedioView gives Vedio). SceneBuilder
    /// makes text keys as 3000 plus ten times the value.
    /// </summary>
    Start,
    Home,
    Course,
    FontLib,
    FontDetail,
    Mall,
    Message,
    MessageDetail,
    Setting,
    PersonalCenter,
    PersonalInfo,
    PersonalAvatar,
    Phone,
    Service,
    Policy,
    AboutUs,
    Login,
    LoginPrompt,
    Register,
    Password,
    BindPhone,
    Wait,
    FadePrompt,
    ChallengePrompt,
    MiniGame,
    Vedio,
    WXShare,
    Prompt,
    WorldChallenge
}
