/*
 * Edits the user's nickname and leads to the avatar picker. Each finished edit updates
 * UserHelper.NickName and the local user table at once, with the table chosen by login type, while
 * the server only receives the profile when the return button is pressed. That upload sends the
 * current avatar URL, nickname, user ID and last login ID, and the view closes once any reply
 * arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class PersonalInfo : View
{
    [SerializeField]
    private Button returnBtn;

    [SerializeField]
    private Image avatarImg;
    [SerializeField]
    private Text phone;
    [SerializeField]
    private Button avatarBtn;
    [SerializeField]
    private InputField nicknameInput;

    [SerializeField]
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
        avatarBtn.onClick.AddListener(ClickAvatarBtn);
        // onEndEdit fires when editing ends, so the nickname is stored once per edit rather than
        // on every keystroke.
        nicknameInput.onEndEdit.AddListener(ChangeNickname);
    }

    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);
        Refresh();
    }

    protected override void Close()
    {
        gameObject.SetActive(false);
    }

    protected override void Refresh()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        avatarImg.sprite = UserHelper.CurrentHeadImg;
        nicknameInput.text = UserHelper.NickName;
        phone.text = UserHelper.Phone;
    }

    protected override void GoBack()
    {
        CloseView();
    }

    private void ClickReturnBtn()
    {
        // 上传数据

        Debug.Log("向服务端发送新的昵称:" + UserHelper.NickName);
        // The nickname comes from UserHelper, already updated by ChangeNickname, not from the
        // input field.
        PostDataHelper.GenerateUserInfoEdit(UserHelper.HeadImgUrl, UserHelper.NickName, UserHelper.UserID, UserHelper.LastLoginID, "android");
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.UserInfoEdit, UrlHelper.UserInfoEdit, ResponseCallback));
    }

    /// <summary>
    /// The reply is not inspected; any response closes the view.
    /// </summary>
    private void ResponseCallback(string msg)
    {
        // 关闭原界面
        GoBack();
    }

    private void ClickAvatarBtn()
    {
        OpenViewInStack(ViewIndex.PersonalAvatar);
    }

    private void ChangeNickname(string nickname)
    {
        UserHelper.NickName = nickname;

        if (UserHelper.LoginType == LoginTypeStr.Phone)
        {
            DBHelper.ModifyUserTable(11, nickname);
        }
        else if (UserHelper.LoginType == LoginTypeStr.WeChat)
        {
            DBHelper.ModifyUserTable(20, "1");    // 设置用户微信登录状态表中的IsEdit为1
            DBHelper.ModifyUserTable(22, nickname);    // 修改UserWechatLogin表中的昵称
        }
    }
}
