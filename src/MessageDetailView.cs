/*
 * Displays one message from the values held in MessageCache, which must be filled before the view
 * opens because Refresh reads them directly each time.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageDetailView : View
{
    [SerializeField]
    private Button returnBtn;

    [SerializeField]
    private Text title;
    [SerializeField]
    private Text systemTitle;
    [SerializeField]
    private Text content;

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

        // Title and content are taken straight from MessageCache with the current language's font;
        // nothing here checks for empty values.
        title.font = fonts[LanguageSettings.CurrentLanguage];
        title.text = MessageCache.Title;

        // Order messages show only title and content and hide the system title; other messages
        // show all three.
        if (MessageCache.IsOrderMessage)
        {
            systemTitle.gameObject.SetActive(false);
            content.font = fonts[LanguageSettings.CurrentLanguage];
            content.text = MessageCache.Content;
        }
        else
        {
            systemTitle.gameObject.SetActive(true);
            systemTitle.font = fonts[LanguageSettings.CurrentLanguage];
            systemTitle.text = MessageCache.SystemTitle;
            content.font = fonts[LanguageSettings.CurrentLanguage];
            content.text = MessageCache.Content;
        }

    }

    protected override void GoBack()
    {
        View.CloseView();
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }
}
