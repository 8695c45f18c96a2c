/*
 * Shows a contact phone number fetched from the server and, on confirm, dials it through
 * AndroidManager. Each refresh relocalizes the labels and requests the number, and the reply fills
 * a localized template whose key is the phone label's object name.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhoneView : View
{
    [SerializeField]
    private Button confirmBtn;
    [SerializeField]
    private Button cancelBtn;
    [SerializeField]
    private string phoneNumber;

    [SerializeField]
    private TextExtra[] texts;

    [SerializeField]
    private TextExtra phone;

    protected override void Awake()
    {
        base.Awake();
        confirmBtn.onClick.AddListener(ClickConfirmBtn);
        cancelBtn.onClick.AddListener(ClickCancelBtn);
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

        phone.text.font = fonts[LanguageSettings.CurrentLanguage];

        // The request is sent on every open, so the number shown is the server's current one;
        // until the reply arrives, the label keeps its previous text.
        StartCoroutine(HttpHelper.SendRequest(UrlHelper.OfficialPhone, ResponseCallback));
    }

    protected override void GoBack()
    {
        CloseView();
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    private void ClickConfirmBtn()
    {
        // The label's full current text is what gets passed to CallPhone.
        AndroidManager.Instance.CallPhone(phone.text.text);
    }

    private void ClickCancelBtn()
    {
        GoBack();
    }

    private void ResponseCallback(string msg)
    {
        RecOfficialPhone data = JsonHelper.ParseMsg<RecOfficialPhone>(msg);
        // When Flag is false the label is left unchanged.
        if (data.Flag)
        {
            phone.text.text = string.Format(LanguageSettings.GetText(phone.text.name), data.Data.Phone);
            phone.text.fontSize = phone.fontSize[LanguageSettings.CurrentLanguage];
        }
    }
}
