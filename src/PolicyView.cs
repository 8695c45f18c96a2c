/*
 * Shows a text page whose content is fetched from the server each time it opens. The request body
 * is PostDataHelper.SystemSetUpInfo, which the opener fills beforehand with GenerateSetUpInfo, as
 * RegisterView does before opening this page. The reply's Content or YContent goes into the
 * content label according to the current language.
 */
using UnityEngine;
using UnityEngine.UI;

public class PolicyView : View
{
    [SerializeField]
    private Text content;

    [SerializeField]
    private Button returnBtn;

    [SerializeField]
    private TextExtra[] texts;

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
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }
        // Only the font is set here; the text stays from the previous open until a successful
        // reply replaces it.
        content.font = fonts[LanguageSettings.CurrentLanguage];

        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.SystemSetUpInfo, UrlHelper.SystemSetUpInfo, RecData));
    }

    protected override void GoBack()
    {
        CloseView();
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    private void RecData(string str)
    {
        RecSystemSetupInfo data = JsonHelper.ParseMsg<RecSystemSetupInfo>(str);
        // A reply whose Message is not Success changes nothing.
        if (data.Message == MsgHelper.Success)
        {
            // English uses YContent; simplified and traditional Chinese both use Content, and any
            // other language leaves the old text in place.
            switch (LanguageSettings.CurrentLanguage)
            {
                case Language.CHINESE_SIMPLIFIED:
                    content.text = data.Data.Content;
                    break;
                case Language.ENGLISH:
                    content.text = data.Data.YContent;
                    break;
                case Language.CHINESE_TRADITIONAL:
                    content.text = data.Data.Content;
                    break;
                default:
                    break;
            }
        }
    }
}
