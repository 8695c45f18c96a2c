/*
 * Lets a user bind a mobile number. The phone field is checked, an SMS code is requested, and then
 * the phone, the code and the WeChat identity held in UserHelper are posted. Both buttons check
 * input locally and show a two-second prompt on the first failure. Each reply comes back through a
 * callback that matches its message text to a prompt. A successful bind saves the user, closes
 * every stacked view and passes its message to the fade prompt through PromptHelper.Msg.
 */
using SimpleSQL;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class BindPhoneView : View
{
    [SerializeField]
    private Button smsBtn;
    [SerializeField]
    private Button confirmBtn;
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private InputField phoneInput;
    [SerializeField]
    private InputField smsInput;
    [SerializeField]
    private GameObject curPrompt;
    /// <summary>Prompts shown so far; only the latest one's timer hides curPrompt.</summary>
    private int promptCount = 0;
    [SerializeField]
    private Text promptText;

    [SerializeField]
    private TextExtra[] texts;

    /// <summary>
    /// Buttons are wired once here, so reopening the view adds no extra listeners.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        smsBtn.onClick.AddListener(ClickSmsBtn);
        confirmBtn.onClick.AddListener(ClickConfirmBtn);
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

    /// <summary>
    /// Each Text's GameObject name doubles as its language key, and its font and size are picked
    /// for the current language.
    /// </summary>
    protected override void Refresh()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }
    }

    protected override void GoBack()
    {
        CloseView();
    }

    private void ClickSmsBtn()
    {
        if (phoneInput.text == string.Empty)
        {
            StartCoroutine(ShowPrompt("2102"));
            return;
        }

        // The format is checked only after the empty case, so a blank field gets its own prompt
        // instead of the format one.
        if (!Regex.IsMatch(phoneInput.text, RegexHelper.MobileNumber))
        {
            StartCoroutine(ShowPrompt("2107"));
            return;
        }

        //请求获取短信验证码
        PostDataHelper.GenerateGetyzm(phoneInput.text, "BindMobile");
        // GenerateGetyzm must run first because it fills PostDataHelper.Getyzm, which this request
        // sends.
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.Getyzm, UrlHelper.Getyzm, SmsResponseCallback));
    }

    private void ClickConfirmBtn()
    {
        if (phoneInput.text == string.Empty)
        {
            StartCoroutine(ShowPrompt("2102"));
            return;
        }

        if (!Regex.IsMatch(phoneInput.text, RegexHelper.MobileNumber))
        {
            StartCoroutine(ShowPrompt("2107"));
            return;
        }

        // Checks run in the order phone empty, phone format, code empty, code format; the first
        // failure shows its prompt and nothing is sent.
        if (smsInput.text == string.Empty)
        {
            StartCoroutine(ShowPrompt("1603"));
            return;
        }
        else
        {
            if (!Regex.IsMatch(smsInput.text, RegexHelper.SmsNumber))
            {
                StartCoroutine(ShowPrompt("2520"));
                return;
            }
        }

        // Tags the bind as "WX" and passes the third-party id, nickname and avatar URL kept in
        // UserHelper, plus the current language.
        PostDataHelper.GenerateBindMobile(phoneInput.text, smsInput.text, "WX", UserHelper.ThirdPartyID, UserHelper.NickName, UserHelper.HeadImgUrl, LanguageSettings.GetLanguage());
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.BindMobile, UrlHelper.BindMobile, ResponseCallback));
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    /// <summary>
    /// Each call starts its own coroutine; only the latest one's timer hides the prompt after its two
    /// seconds.
    /// </summary>
    private IEnumerator ShowPrompt(string textId)
    {
        int promptId = ++promptCount;
        curPrompt.SetActive(true);
        promptText.font = fonts[LanguageSettings.CurrentLanguage];
        promptText.text = LanguageSettings.GetText(textId);
        yield return new WaitForSeconds(2f);
        if (promptId == promptCount) curPrompt.SetActive(false);
    }

    /// <summary>
    /// Matches the reply's message against three known texts; any other message shows no prompt.
    /// </summary>
    private void SmsResponseCallback(string msg)
    {
        RecGetyzm rec = JsonHelper.ParseMsg<RecGetyzm>(msg);
        // Compared with a literal message text rather than a MsgHelper constant.
        if (rec.Message == "发送验证码成功，请查看手机短信！")
        {
            StartCoroutine(ShowPrompt("2503"));
            return;
        }
        if (rec.Message == MsgHelper.ChongFuZhuCe)
        {
            StartCoroutine(ShowPrompt("2515"));
            return;
        }
        if (rec.Message == MsgHelper.DuanXinChaoGuoShangXian)
        {
            StartCoroutine(ShowPrompt("2524"));
            return;
        }
    }

    private void ResponseCallback(string msg)
    {
        RecBindMobile rec = JsonHelper.ParseMsg<RecBindMobile>(msg);
        if (rec.Message == MsgHelper.Success)
        {
            // Saves the returned account as a WeChat login before the login state is updated; the
            // phone handed to LoginStatus is the typed one, not rec.Data.Phone.
            UserHelper.WXLoginSaveUserInfo(rec.Data.Id, rec.Data.LastLoginId, rec.Data.Phone, rec.Data.NickName, rec.Data.HeadImg, LoginTypeStr.WeChat);
            LoginStatus.ThirdPartyLoginSuccess(LoginTypeStr.WeChat, rec.Data.Id, rec.Data.NickName, rec.Data.HeadImg, phoneInput.text, UserHelper.ThirdPartyID);

            CloseAllViewInStack();

            // Msg must be set before the fade prompt opens, since FadePromptView reads it when it
            // refreshes.
            PromptHelper.Msg = LanguageSettings.GetText("2521");
            OpenViewNoStack(ViewIndex.FadePrompt);
            return;
        }
        if (rec.Message == MsgHelper.VeriCodeError)
        {
            StartCoroutine(ShowPrompt("2506"));
            return;
        }
        if (rec.Message == MsgHelper.VeriCodeTimeout)
        {
            StartCoroutine(ShowPrompt("2522"));
            return;
        }
        // Any message other than success or the two code errors ends here with a general prompt.
        StartCoroutine(ShowPrompt("2523"));
    }
}
