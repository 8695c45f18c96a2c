/*
 * Drives the password-reset screen: it requests an SMS code for the "findpwd" purpose and posts
 * the phone, code and new password to the reset endpoint. Each request first fills a shared
 * PostDataHelper field with a Generate call, then sends it through an HttpHelper coroutine whose
 * callback maps the server's Message to a localized prompt. All prompts share one panel that hides
 * itself after two seconds. A successful reset closes the view and shows a fade prompt.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class PasswordView : View
{
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private Button smsBtn;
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
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
        smsBtn.onClick.AddListener(ClickSMSBtn);
        confirmBtn.onClick.AddListener(ClickConfirmBtn);
    }

    /// <summary>
    /// With isRefresh false only the GameObject is reactivated, so typed fields and a visible
    /// prompt keep their state; otherwise Refresh relocalizes the labels and clears everything.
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
        // Each TextExtra's Text object name is its localization key, and both its fontSize array
        // and the shared fonts array are indexed by the current language, so each needs an entry
        // for every language.
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        CloseAllPrompts();

        phoneInput.text = string.Empty;

        smsInput.text = string.Empty;

        passwordInput.text = string.Empty;

        confirmPasswordInput.text = string.Empty;
    }

    protected override void GoBack()
    {
        CloseView();
    }

    private void ClickReturnBtn()
    {
        GoBack();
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
            PostDataHelper.GenerateGetyzm(phoneInput.text, "findpwd");
            // SendRequest posts PostDataHelper.Getyzm, so GenerateGetyzm must fill it first; with
            // the order swapped, whatever body an earlier call left there would be sent.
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


        //重置密码
        PostDataHelper.GenerateFindPwd(phoneInput.text, passwordInput.text, smsInput.text);
        // Phone and code are sent as typed, with only the password fields checked here; an empty
        // code comes back from the server as VeriCodeIsEmpty and is handled in ResponseCallback.
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.FindPwd, UrlHelper.ResetNewPwd, ResponseCallback));
    }

    private IEnumerator ShowPrompt(string textId)
    {
        // Worked case: prompt A starts and gets id 1, prompt B starts a second later and gets id
        // 2; when A's two seconds end, 1 != 2 so the panel stays up for B, whose timer hides it a
        // second after that.
        int promptId = ++promptCount;
        curPrompt.SetActive(true);
        promptText.font = fonts[LanguageSettings.CurrentLanguage];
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
        // Replies other than these two messages show no prompt.
        if (data.Message == "发送验证码成功，请查看手机短信！")
        {
            //发送验证码成功，请收短信
            StartCoroutine(ShowPrompt("2503"));
        }
        else if (data.Message == MsgHelper.GaiShouJiHaoWeiZhuCe)
        {
            //该手机号未注册
            StartCoroutine(ShowPrompt("2517"));
        }
    }

    private void ResponseCallback(string msg)
    {
        RecRegister data = JsonHelper.ParseMsg<RecRegister>(msg);
        if (data.Message == "密码设置成功")
        {
            GoBack();

            // The text is stored before OpenViewNoStack because a view that reads PromptHelper.Msg
            // when it opens, as PromptView.Refresh does, would otherwise show older text.
            PromptHelper.Msg = LanguageSettings.GetText("2513");
            OpenViewNoStack(ViewIndex.FadePrompt);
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
            StartCoroutine(ShowPrompt("2514"));
        }
    }
}
