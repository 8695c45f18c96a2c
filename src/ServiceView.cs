/*
 * Shows a text page whose body comes from a server request. Each time it opens, Refresh restyles
 * the static labels for the current language, sets the body font and starts the request, and
 * RecData writes the reply into the body according to the language. The return button leads to
 * GoBack, which pops this page off the shared view stack.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServiceView : View
{
    #region 组件声明
    [SerializeField] Text content;
    [SerializeField] Button returnBtn;
    /// <summary>
    /// Each entry pairs a Text, whose object name is the lookup key for LanguageSettings.GetText,
    /// with font sizes indexed by language.
    /// </summary>
    [SerializeField] TextExtra[] texts;
    #endregion

    #region 继承方法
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
        #region 加载文本
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        content.font = fonts[LanguageSettings.CurrentLanguage];
        #endregion

        // The reply arrives later through RecData. A reply whose Message is not MsgHelper.Success
        // leaves whatever body text was shown before.
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.SystemSetUpInfo, UrlHelper.SystemSetUpInfo, RecData));
    }

    protected override void GoBack()
    {
        CloseView();
    }
    #endregion

    #region 自定义方法
    private void ClickReturnBtn()
    {
        GoBack();
    }
    #endregion

    #region 回调函数
    private void RecData(string str)
    {
        RecSystemSetupInfo rec = JsonHelper.ParseMsg<RecSystemSetupInfo>(str);

        if (rec.Message == MsgHelper.Success)
        {
            // Simplified and traditional Chinese both show Content and only English shows YContent;
            // any other language leaves the previous text in place.
            switch (LanguageSettings.CurrentLanguage)
            {
                case Language.CHINESE_SIMPLIFIED:
                    content.text = rec.Data.Content;
                    break;
                case Language.ENGLISH:
                    content.text = rec.Data.YContent;
                    break;
                case Language.CHINESE_TRADITIONAL:
                    content.text = rec.Data.Content;
                    break;
                default:
                    break;
            }
        } 
    }
    #endregion
}
