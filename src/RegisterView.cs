/*
 * Runs the phone sign-up screen: it requests an SMS code for the "regist" purpose, checks the
 * form, posts the registration and, on success, logs the new user in. Requests follow the shared
 * PostDataHelper pattern, where a Generate call fills a field that HttpHelper then sends.
 * Callbacks map the server's Message to localized prompts in a panel that hides itself after two
 * seconds. A successful registration caches the user, marks the login, closes every stacked view
 * and shows a fade prompt.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class RegisterView : View
{
    [SerializeField]
    private Button smsBtn;
    [SerializeField]
    private InputField nicknameInput;
    [SerializeField]
    private InputField phoneInput;
    [SerializeField]
    private InputField smsInput;
    [SerializeField]
    private InputField passwordInput;
    [SerializeField]
    private InputField confirmPasswordInput;
    [SerializeField]
    private Button confirmBtn;
    [SerializeField]
    private GameObject curPrompt;
    /// <summary>Prompts shown so far; only the latest one's timer hides curPrompt.</summary>
    private int promptCount = 0;
    [SerializeField]
    private Text promptText;
    [SerializeField]
    private Button serviceBtn;
    [SerializeField]
    private Button privacyBtn;
    [SerializeField]
    private Toggle agreeToggle;
    [SerializeField]
    private Button returnBtn;

    [SerializeField]
    private TextExtra[] texts;
    /// <summary>
    /// One agreement text object per language; Refresh shows only the one at the current language
    /// index.
    /// </summary>
    [SerializeField]
    private GameObject[] policys;

    protected override void Awake()
    {
        base.Awake();
        smsBtn.onClick.AddListener(ClickSMSBtn);
        confirmBtn.onClick.AddListener(ClickConfirmBtn);
        serviceBtn.onClick.AddListener(ClickServiceBtn);
        privacyBtn.onClick.AddListener(ClickPrivacyBtn);
        returnBtn.onClick.AddListener(ClickReturnBtn);
    }

    /// <summary>
    /// With isRefresh false the form keeps its typed values and agreement toggle; otherwise Refresh
    /// clears them all.
    /// </summary>
    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);
        if (isRefresh)
        {
            Refresh();
        }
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

        promptText.font = fonts[LanguageSettings.CurrentLanguage];

        for (int i = 0; i < policys.Length; i++)
        {
            policys[i].SetActive(false);
        }
        // Every object is hidden first and then the one for the current language is shown, so
        // policys needs an entry at every language index or this line throws.
        policys[LanguageSettings.CurrentLanguage].SetActive(true);

        CloseAllPrompts();

        nicknameInput.text = string.Empty;

        phoneInput.text = string.Empty;

        passwordInput.text = string.Empty;

        confirmPasswordInput.text = string.Empty;

        smsInput.text = string.Empty;

        // The agreement starts unchecked on every refresh, so it has to be ticked again after a
        // reset.
        agreeToggle.isOn = false;
    }

    protected override void GoBack()
    {
        CloseView();
    }

    private void ClickSMSBtn()
    {
        if (phoneInput.text == string.Empty)
        {
            // 手机号不能为空
            StartCoroutine(ShowPrompt("2102"));
            return;
        }

        if (Regex.IsMatch(phoneInput.text, RegexHelper.MobileNumber))
        {
            // 发送验证码
            PostDataHelper.GenerateGetyzm(phoneInput.text, "regist");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.Getyzm, UrlHelper.Getyzm, SmsResponseCallback));
        }
        else
        {
            // 手机号格式不正确
            StartCoroutine(ShowPrompt("2107"));
        }
    }

    private void ClickConfirmBtn()
    {
        // Checks run in this order and stop at the first failure, so each press shows at most one
        // prompt; the SMS code is not checked here, and an empty one comes back from the server as
        // VeriCodeIsEmpty.
        if (nicknameInput.text == string.Empty)
        {
            // 昵称不能为空
            StartCoroutine(ShowPrompt("2101"));
            return;
        }

        if (!Regex.IsMatch(phoneInput.text, RegexHelper.MobileNumber))
        {
            // 手机号格式不正确
            StartCoroutine(ShowPrompt("2107"));
            return;
        }

        if (passwordInput.text == string.Empty)
        {
            // 密码不能为空
            StartCoroutine(ShowPrompt("1801"));
            return;
        }

        if (passwordInput.text != confirmPasswordInput.text)
        {
            // 密码不一致
            StartCoroutine(ShowPrompt("2110"));
            return;
        }

        if (!agreeToggle.isOn)
        {
            // 请勾选协议
            StartCoroutine(ShowPrompt("2111"));
            return;
        }

        PostDataHelper.GenerateRegister(nicknameInput.text, phoneInput.text, phoneInput.text, smsInput.text, passwordInput.text);
        // SendRequest posts PostDataHelper.Register, so GenerateRegister must run first to fill
        // it.
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.Register, UrlHelper.Register, ResponseCallback));
    }

    private void ClickServiceBtn()
    {
        // The argument is stored before opening so the page can post it when it loads;
        // PolicyView.Refresh sends PostDataHelper.SystemSetUpInfo on open.
        PostDataHelper.GenerateSetUpInfo("1");
        OpenViewInStack(ViewIndex.Service);
    }

    private void ClickPrivacyBtn()
    {
        PostDataHelper.GenerateSetUpInfo("2");
        OpenViewInStack(ViewIndex.Policy);
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    private IEnumerator ShowPrompt(string textId)
    {
        // Worked case: two errors one second apart get ids 1 and 2; when the first timer ends, 1
        // != 2 so the panel stays up, and the second timer hides it a second later.
        int promptId = ++promptCount;
        curPrompt.SetActive(true);
        // The prompt font is set once in Refresh rather than for each prompt.
        promptText.text = LanguageSettings.GetText(textId);

        yield return new WaitForSeconds(2f);

        if (promptId == promptCount) curPrompt.SetActive(false);
    }

    private void CloseAllPrompts()
    {
        curPrompt.SetActive(false);
    }

    private void SmsResponseCallback(string msg)
    {
        RecGetyzm data = JsonHelper.ParseMsg<RecGetyzm>(msg);
        // Only these two replies show a prompt; any other Message leaves the screen unchanged.
        if (data.Message == "发送验证码成功，请查看手机短信！")
        {
            //发送验证码成功，请收短信
            StartCoroutine(ShowPrompt("2503"));
        }
        else if (data.Message == MsgHelper.ChongFuZhuCe)
        {
            //该手机号已经注册
            StartCoroutine(ShowPrompt("2515"));
        }
    }

    private void ResponseCallback(string msg)
    {
        RecRegister data = JsonHelper.ParseMsg<RecRegister>(msg);
        // On success, the new account gets UrlHelper.TouXiang_04 as its avatar in both the cached
        // user info and the login status.
        if (data.Message == MsgHelper.Success)
        {
            // 用户登录信息缓存
            UserHelper.PhoneLoginSaveUserInfo(data.Data.UserId, data.Data.LastLoginId, phoneInput.text, nicknameInput.text, UrlHelper.TouXiang_04, LoginTypeStr.Phone);
            // 修改登录状态
            LoginStatus.LoginSuccess(LoginTypeStr.Phone, data.Data.UserId, nicknameInput.text, UrlHelper.TouXiang_04, phoneInput.text, passwordInput.text);

            // 先关闭栈顶所有界面
            CloseAllViewInStack();

            // PromptHelper.Msg is set before OpenViewNoStack so the fade prompt has the success
            // text when it opens.
            PromptHelper.Msg = LanguageSettings.GetText("2501");
            OpenViewNoStack(ViewIndex.FadePrompt);
        }
        else if (data.Message == MsgHelper.ChongFuZhuCe)
        {
            // 该手机号已经注册
            StartCoroutine(ShowPrompt("2515"));
        }
        else if (data.Message == MsgHelper.VeriCodeIsEmpty)
        {
            // 验证码不能为空
            StartCoroutine(ShowPrompt("1603"));
        }
        else if (data.Message == MsgHelper.VeriCodeError)
        {
            // 验证码错误
            StartCoroutine(ShowPrompt("2506"));
        }
        else if (data.Message == MsgHelper.VeriCodeTimeout)
        {
            // 验证码过时
            StartCoroutine(ShowPrompt("2522"));
        }
        else
        {
            // Any unrecognized Message gets this generic failure prompt.
            StartCoroutine(ShowPrompt("2502"));
        }
    }
}
