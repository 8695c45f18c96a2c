/*
 * Shows a page of server-supplied text in the current language. Awake wires the return button to
 * GoBack, which closes the view. Open activates the object and calls Refresh, which restyles the
 * listed labels and starts a request whose callback later fills the content label.
 */
using UnityEngine;
using UnityEngine.UI;

public class AboutUsView : View
{
    [SerializeField] Text content;
    [SerializeField] Button returnBtn;
    [SerializeField] TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();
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
            // Each entry's font and size are looked up by the current language, and its text comes
            // from the language table keyed by the label object's name.
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }
        content.font = fonts[LanguageSettings.CurrentLanguage];
        // Every Refresh sends a fresh request, so the content label keeps its previous text until
        // a successful response arrives.
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.SystemSetUpInfo, UrlHelper.SystemSetUpInfo, ResponseCallback));
    }

    protected override void GoBack()
    {
        View.CloseView();
    }

    void ClickReturnBtn()
    {
        GoBack();
    }

    void ResponseCallback(string str)
    {
        RecSystemSetupInfo ret = JsonHelper.ParseMsg<RecSystemSetupInfo>(str);
        if (ret.Message == MsgHelper.Success)
        {
            // Only simplified Chinese, English and traditional Chinese are handled; any other language leaves the old content in place.
            switch(LanguageSettings.CurrentLanguage)
            {
                case Language.CHINESE_SIMPLIFIED:
                    content.text = ret.Data.Content;
                    break;
                case Language.ENGLISH:
                    content.text = ret.Data.YContent;
                    break;
                case Language.CHINESE_TRADITIONAL:
                    content.text = ret.Data.FContent;
                    break;
            }
        }
    }
}
