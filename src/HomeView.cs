/*
 * Drives the home screen: Awake wires every menu button, and each Open re-applies localized fonts
 * and text, then restores the sign-in state from the local database. A stored visitor status shows
 * the shared avatar and visitor name at once. Otherwise a phone or WeChat sign-in request is sent,
 * and ResponseCallbackByPhone or ResponseCallbackByWeChat copies the reply into UserHelper and
 * then draws the nickname and avatar. AutoRefresh, registered as refreshAction, redraws from those
 * UserHelper values without a request. Avatars always go through SetAvatarFromWeb, which downloads
 * the sprite and, for non-visitors, also posts the image URL to the server.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Events;

public class HomeView : View
{
    /// <summary>
    /// Created in Awake with AddComponent, so it is null until Awake has run.
    /// </summary>
    private HomeAsset asset;
    public HomeAsset Asset
    {
        get
        {
            return asset;
        }
    }

    [SerializeField]
    private Text nickName;

    [SerializeField]
    private Button worldChallengeBtn;
    [SerializeField]
    private Button courseBtn01;
    [SerializeField]
    private Button courseBtn01Copy;
    [SerializeField]
    private Button courseBtn02;
    [SerializeField]
    private Button courseBtn02Copy;
    [SerializeField]
    private Button courseBtn03;
    [SerializeField]
    private Button courseBtn03Copy;
    [SerializeField]
    private Button courseBtn04;
    [SerializeField]
    private Button courseBtn04Copy;
    [SerializeField]
    private Button courseBtn05;
    [SerializeField]
    private Button courseBtn05Copy;
    [SerializeField]
    private Button courseBtn06;
    [SerializeField]
    private Button courseBtn06Copy;

    [SerializeField]
    private Button fontLibBtn;
    [SerializeField]
    private Button mallBtn;//打开商城
    [SerializeField]
    private Button messageBtn;
    [SerializeField]
    private Button wonderfulBtn;
    [SerializeField]
    private Button settingBtn;

    [SerializeField]
    private Button avatarBtn;
    [SerializeField]
    private Image avatarImg;

    [SerializeField]
    private TextExtra[] texts;

    [SerializeField]
    private Text test;

    protected override void Awake()
    {
        base.Awake();

        asset = gameObject.AddComponent<HomeAsset>();

        //课程
        worldChallengeBtn.onClick.AddListener(ClickWorldChallengeBtn);
        // Each course has an original button and a copy, both bound to the same handler, so either
        // one opens the same course list.
        courseBtn01.onClick.AddListener(ClickCourseBtn01);
        courseBtn01Copy.onClick.AddListener(ClickCourseBtn01);
        courseBtn02.onClick.AddListener(ClickCourseBtn02);
        courseBtn02Copy.onClick.AddListener(ClickCourseBtn02);
        courseBtn03.onClick.AddListener(ClickCourseBtn03);
        courseBtn03Copy.onClick.AddListener(ClickCourseBtn03);
        courseBtn04.onClick.AddListener(ClickCourseBtn04);
        courseBtn04Copy.onClick.AddListener(ClickCourseBtn04);
        courseBtn05.onClick.AddListener(ClickCourseBtn05);
        courseBtn05Copy.onClick.AddListener(ClickCourseBtn05);
        courseBtn06.onClick.AddListener(ClickCourseBtn06);
        courseBtn06Copy.onClick.AddListener(ClickCourseBtn06);
        fontLibBtn.onClick.AddListener(ClickFontLibBtn);
        messageBtn.onClick.AddListener(ClickMessageBtn);

        wonderfulBtn.onClick.AddListener(ClickWonderfulBtn);
        mallBtn.onClick.AddListener(ClickMallBtn);
        settingBtn.onClick.AddListener(ClickSettingBtn);

        avatarBtn.onClick.AddListener(ClickAvatarBtn);

        // add callback
        refreshAction = AutoRefresh;
    }

    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);

        // Open always refreshes, whatever isRefresh is.
        Refresh();
    }

    protected override void Close()
    {
        gameObject.SetActive(false);
    }

    protected override void Refresh()
    {
        // Each TextExtra's Text name doubles as its localization key; font and font size come from
        // per-language tables indexed by the current language.
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }
        // nickName only gets its font here; its text comes from the visitor branch below or from a
        // login callback.
        nickName.font = fonts[LanguageSettings.CurrentLanguage];

        //登录显示

        var autoLoginData = DBHelper.DynamicQuery<User>(5);
        // Status "0" shows the visitor avatar and name immediately; "1" restores the last sign-in
        // by request; any other value leaves avatar and nickname as they were.
        if (autoLoginData.Status == "0")
        {
            //游客登录，显示统一头像
            SetAvatarFromWeb(UrlHelper.TouXiang_04, LoginTypeStr.Visitor);
            nickName.text = LanguageSettings.GetText("1105");
        }
        else if (autoLoginData.Status == "1")
        {
            // The row fetched with key 1 holds the last sign-in type; a type other than phone or
            // WeChat sends no request.
            User lastLoginUser = DBHelper.DynamicQuery<User>(1);

            if (lastLoginUser.Status == LoginTypeStr.Phone)
            {
                //手机登录
                StartCoroutine(HttpHelper.SendRequest(PostDataHelper.Login, UrlHelper.Login, ResponseCallbackByPhone));
            }
            else if (lastLoginUser.Status == LoginTypeStr.WeChat)
            {
                //微信登录
                StartCoroutine(HttpHelper.SendRequest(PostDataHelper.LoginFastNew, UrlHelper.LoginFastNew, ResponseCallbackByWeChat));
            }
        }
    }


    //闯关
    private void ClickWorldChallengeBtn()
    {
        // Shows localized text "1106" in a fade prompt outside the view stack; course 6 and the
        // wonderful button use the same prompt.
        PromptHelper.Msg = LanguageSettings.GetText("1106");
        View.OpenViewNoStack(ViewIndex.FadePrompt);
    }

    private void ClickCourseBtn01()
    {
        // Fills the course list post data with the course id before the Course view opens; ids "1"
        // to "5" follow the same two steps.
        PostDataHelper.GenerateKeChengList("1");
        View.OpenViewInStack(ViewIndex.Course);
    }
    private void ClickCourseBtn02()
    {
        PostDataHelper.GenerateKeChengList("2");
        View.OpenViewInStack(ViewIndex.Course);
    }
    private void ClickCourseBtn03()
    {
        PostDataHelper.GenerateKeChengList("3");
        View.OpenViewInStack(ViewIndex.Course);
    }
    private void ClickCourseBtn04()
    {
        PostDataHelper.GenerateKeChengList("4");
        View.OpenViewInStack(ViewIndex.Course);
    }
    private void ClickCourseBtn05()
    {
        PostDataHelper.GenerateKeChengList("5");
        View.OpenViewInStack(ViewIndex.Course);
    }
    private void ClickCourseBtn06()
    {
        PromptHelper.Msg = LanguageSettings.GetText("1106");
        View.OpenViewNoStack(ViewIndex.FadePrompt);
    }

    private void ClickFontLibBtn()
    {
        // The font library list is built with an empty string argument before the view opens.
        PostDataHelper.GenerateZiKuList("");
        View.OpenViewInStack(ViewIndex.FontLib);
    }

    private void ClickMallBtn()
    {
        View.OpenViewInStack(ViewIndex.Mall);
    }

    private void ClickMessageBtn()
    {
        // An empty UserID means nobody is signed in, so the login prompt opens on top instead of
        // the message list; ClickAvatarBtn uses the same check.
        if (UserHelper.UserID != string.Empty)
        {
            View.OpenViewInStack(ViewIndex.Message);
        }
        else
        {
            View.OpenViewNoStack(ViewIndex.LoginPrompt);
        }
    }
    private void ClickWonderfulBtn()
    {
        PromptHelper.Msg = LanguageSettings.GetText("1106");
        View.OpenViewNoStack(ViewIndex.FadePrompt);
    }
    private void ClickSettingBtn()
    {
        View.OpenViewInStack(ViewIndex.Setting);
    }

    private void ClickAvatarBtn()
    {
        if (UserHelper.UserID != string.Empty)
        {
            View.OpenViewInStack(ViewIndex.PersonalCenter);
        }
        else
        {
            View.OpenViewNoStack(ViewIndex.LoginPrompt);
        }
    }

    private void ResponseCallbackByPhone(string msg)
    {
        // On success the user fields are copied into UserHelper first, and the nickname and avatar
        // are then drawn from those copies.
        RecLogin recLogin = JsonHelper.ParseMsg<RecLogin>(msg);
        if (recLogin.Message == MsgHelper.Success)
        {
            UserHelper.Phone = recLogin.Data.Phone;
            UserHelper.LoginType = LoginTypeStr.Phone;
            UserHelper.UserID = recLogin.Data.Id;
            UserHelper.LastLoginID = recLogin.Data.LastLoginId;
            UserHelper.NickName = recLogin.Data.NickName;

            // Nicknames longer than GetNickLength are cut and given "..."; in English "Alexander"
            // becomes "Ale...", and in traditional Chinese the limit is 4 characters.
            if (UserHelper.NickName.Length > GetNickLength())
            {
                nickName.text = UserHelper.NickName.Substring(0, GetNickLength()) + "...";
            }
            else
            {
                nickName.text = UserHelper.NickName;
            }

            UserHelper.HeadImgUrl = recLogin.Data.HeadImg;

            // With no head image from the server the shared visitor avatar is shown, and because
            // Visitor is passed as the type, no update is posted.
            if (string.IsNullOrEmpty(UserHelper.HeadImgUrl))
            {
                SetAvatarFromWeb(UrlHelper.TouXiang_04, LoginTypeStr.Visitor);
            }
            else
            {
                SetAvatarFromWeb(UserHelper.HeadImgUrl, LoginTypeStr.Phone);
            }
        }
        else
        {
            // Any non-success message falls back to the visitor display but leaves the UserHelper
            // fields as they were.
            SetAvatarFromWeb(UrlHelper.TouXiang_04, LoginTypeStr.Visitor);
            nickName.text = LanguageSettings.GetText("1105");
        }
    }

    private void ResponseCallbackByWeChat(string msg)
    {
        // Same steps as ResponseCallbackByPhone, but parses RecLoginFastNew and records WeChat as
        // the login type.
        RecLoginFastNew recLoginFastNew = JsonHelper.ParseMsg<RecLoginFastNew>(msg);
        if (recLoginFastNew.Message == MsgHelper.Success)
        {
            UserHelper.Phone = recLoginFastNew.Data.Phone;
            UserHelper.LoginType = LoginTypeStr.WeChat;
            UserHelper.UserID = recLoginFastNew.Data.Id;
            UserHelper.LastLoginID = recLoginFastNew.Data.LastLoginId;
            UserHelper.NickName = recLoginFastNew.Data.NickName;

            if (UserHelper.NickName.Length > GetNickLength())
            {
                nickName.text = UserHelper.NickName.Substring(0, GetNickLength()) + "...";
            }
            else
            {
                nickName.text = UserHelper.NickName;
            }

            UserHelper.HeadImgUrl = recLoginFastNew.Data.HeadImg;

            if (string.IsNullOrEmpty(UserHelper.HeadImgUrl))
            {
                SetAvatarFromWeb(UrlHelper.TouXiang_04, LoginTypeStr.Visitor);
            }
            else
            {
                SetAvatarFromWeb(UserHelper.HeadImgUrl, LoginTypeStr.WeChat);
            }
        }
        else
        {
            SetAvatarFromWeb(UrlHelper.TouXiang_04, LoginTypeStr.Visitor);
            nickName.text = LanguageSettings.GetText("1105");
        }
    }

    /// <summary>
    /// Runs through refreshAction; it reuses the UserHelper values from the last sign-in, so it
    /// assumes NickName was set for non-visitor users; an empty HeadImgUrl takes the visitor avatar.
    /// </summary>
    private void AutoRefresh()
    {
        // Non-visitors with a stored head image URL reload it and post it again under their saved
        // login type; every other case shows the visitor avatar.
        User lastLoginUser = DBHelper.DynamicQuery<User>(1);

        if (lastLoginUser.Status != LoginTypeStr.Visitor && !string.IsNullOrEmpty(UserHelper.HeadImgUrl))
        {
            SetAvatarFromWeb(UserHelper.HeadImgUrl, lastLoginUser.Status);
        }
        else
        {
            //游客统一头像
            SetAvatarFromWeb(UrlHelper.TouXiang_04, LoginTypeStr.Visitor);
        }


        if (lastLoginUser.Status != LoginTypeStr.Visitor)
        {
            if (UserHelper.NickName.Length > GetNickLength())
            {
                nickName.text = UserHelper.NickName.Substring(0, GetNickLength()) + "...";
            }
            else
            {
                nickName.text = UserHelper.NickName;
            }
        }
        else
        {
            nickName.text = LanguageSettings.GetText("1105");
        }
    }

    /// <summary>
    /// Returns how many characters of a nickname are shown before "...": 3 for English and
    /// simplified Chinese, 4 for traditional Chinese, and 3 for any other language through the
    /// initial value.
    /// </summary>
    private int GetNickLength()
    {
        int len = 3;

        switch (LanguageSettings.CurrentLanguage)
        {
            case Language.ENGLISH:
                len = 3;
                break;
            case Language.CHINESE_SIMPLIFIED:
                len = 3;
                break;
            case Language.CHINESE_TRADITIONAL:
                len = 4;
                break;
        }

        return len;
    }
    // 从网络加载头像
    private void SetAvatarFromWeb(string imgUrl, string loginType)
    {
        // The download runs as a coroutine, so UpdateImg sets the sprite later, after this method
        // has returned.
        StartCoroutine(HttpHelper.GetSprite(imgUrl, UpdateImg));
        if (loginType != LoginTypeStr.Visitor)
        {
            // Non-visitor avatars are also reported with the current UserID; the request is sent
            // without a response callback.
            PostDataHelper.GenerateUpdateHeadImg(UserHelper.UserID, imgUrl);
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.UpdateHeadImg, UrlHelper.UpdateHeadImg, null));
        }
    }

    private void UpdateImg(Sprite sprite)
    {
        avatarImg.sprite = sprite;
        // The sprite is stored in UserHelper as well as on the image.
        UserHelper.CurrentHeadImg = sprite;
    }
}
