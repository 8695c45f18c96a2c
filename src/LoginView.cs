/*
 * Phone-number sign-in screen. Each Open clears the form and pre-fills the account from the stored
 * user row with id 2. ClickLoginBtn checks the inputs in order, builds the login post data and
 * sends it; ResponseCallback then either saves the user and goes back or shows a localized error.
 * Errors appear through ShowPrompt, which shares one prompt panel across overlapping calls using
 * promptCount, while WeChat sign-in is handed to WXManager.
 */
using System.Text.RegularExpressions;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class LoginView : View
{
    [SerializeField]
    private Button createAccountBtn;
    [SerializeField]
    private Button forgetPasswordBtn;
    [SerializeField]
    private Button loginBtn;
    [SerializeField]
    private Button wechatLoginBtn;

    [SerializeField]
    private InputField account;
    [SerializeField]
    private InputField password;

    [SerializeField]
    private Button returnBtn;

    [SerializeField]
    private GameObject curPrompt;
    /// <summary>Prompts shown so far; only the latest one's timer hides curPrompt.</summary>
    private int promptCount = 0;
    [SerializeField]
    private Text promptText;

    [SerializeField]
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();

        createAccountBtn.onClick.AddListener(ClickCreateAccountBtn);
        forgetPasswordBtn.onClick.AddListener(ClickForgetPasswordBtn);
        loginBtn.onClick.AddListener(ClickLoginBtn);
        wechatLoginBtn.onClick.AddListener(ClickWechatLoginBtn);

        returnBtn.onClick.AddListener(ClickReturnBtn);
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

        // Hides a prompt still showing from the previous visit.
        CloseAllPrompts();

        account.text = string.Empty;
        password.text = string.Empty;

        // The account field takes the Status column of the row with id 2; with no such row it
        // stays empty.
        var phoneData = DBHelper.DynamicQuery<User>(string.Format("select * from user where id = {0}", 2));

        if (phoneData != null)
        {
            account.text = phoneData.Status;
        }
    }

    protected override void GoBack()
    {
        View.CloseView();
    }

    private void ClickCreateAccountBtn()
    {
        View.OpenViewInStack(ViewIndex.Register);
    }

    private void ClickForgetPasswordBtn()
    {
        View.OpenViewInStack(ViewIndex.Password);
    }

    private void ClickLoginBtn()
    {
        // Checks run in order: empty account, account not matching RegexHelper.MobileNumber, empty
        // password; the first failure shows its prompt and returns, so one click shows at most one
        // message.
        if (account.text == string.Empty)
        {
            StartCoroutine(ShowPrompt("2508"));
            return;
        }
        else
        {
            if (!Regex.IsMatch(account.text, RegexHelper.MobileNumber))
            {
                StartCoroutine(ShowPrompt("2107"));
                return;
            }
        }

        if (password.text == string.Empty)
        {
            StartCoroutine(ShowPrompt("2509"));
            return;
        }

        // The post data carries the device's unique identifier, device type and language along
        // with the credentials, and is built before the request that sends PostDataHelper.Login.
        PostDataHelper.GenerateLogin(account.text, password.text, SystemInfo.deviceUniqueIdentifier, LoginStatus.DeviceType(), LanguageSettings.GetLanguage());
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.Login, UrlHelper.Login, ResponseCallback));
    }

    private void ClickWechatLoginBtn()
    {
        WXManager.Instance.WechatLogin();
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    /// <summary>
    /// Shows a localized message for 2 seconds; overlapping calls share one panel, which the
    /// latest call's timer hides.
    /// </summary>
    private IEnumerator ShowPrompt(string textId)
    {
        // Each call takes a new id, so a later call makes an earlier timer find a mismatch and
        // leave the panel visible; calls at 0 s and 1.5 s hide it at 3.5 s, not at 2 s.
        int promptId = ++promptCount;
        curPrompt.SetActive(true);
        promptText.font = fonts[LanguageSettings.CurrentLanguage];
        promptText.text = LanguageSettings.GetText(textId);
        yield return new WaitForSeconds(2.0f);
        if (promptId == promptCount) curPrompt.SetActive(false);
    }

    private void CloseAllPrompts()
    {
        curPrompt.SetActive(false);
    }

    private void ResponseCallback(string msg)
    {
        RecLogin recLogin = JsonHelper.ParseMsg<RecLogin>(msg);

        if (recLogin.Message == MsgHelper.Success)
        {
            // On success the user is saved through UserHelper and LoginStatus, and the view then
            // closes through GoBack.
            UserHelper.PhoneLoginSaveUserInfo(recLogin.Data.Id, recLogin.Data.LastLoginId, recLogin.Data.Phone, recLogin.Data.NickName, recLogin.Data.HeadImg, LoginTypeStr.Phone);

            // password.text is read when the reply arrives, so it holds whatever the field
            // contains at that moment.
            LoginStatus.LoginSuccess(LoginTypeStr.Phone, recLogin.Data.Id, recLogin.Data.NickName, recLogin.Data.HeadImg, recLogin.Data.Phone, password.text);

            GoBack();
        }
        else if (recLogin.Message == MsgHelper.UserNameOrPwdError)
        {
            // Three known failure messages each map to their own prompt; any other message shows
            // nothing.
            StartCoroutine(ShowPrompt("2510"));
        }
        else if (recLogin.Message == MsgHelper.NotFoundUser)
        {
            StartCoroutine(ShowPrompt("2511"));
        }
        else if (recLogin.Message == MsgHelper.UserNotRegister)
        {
            StartCoroutine(ShowPrompt("2512"));
        }
    }
}
