/*
 * Shows one message title in a list, shortened to 14 characters. On click, it copies the message
 * into MessageCache and opens MessageDetail. For order messages, the detail body is the message's
 * title and the system title is empty. For other messages, the title and content fill SystemTitle
 * and Content. Both Chinese modes read Title and Content, and English reads YTitle and YContent.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageItem : MonoBehaviour
{
    #region Attributes

    [SerializeField]
    Text messageName;

    [SerializeField]
    Button messageBtn;

    private MessageData msgData;

    private bool isOrderMessage;

    [SerializeField]
    private Font[] fonts;

    #endregion

    void Awake()
    {
        messageBtn.onClick.AddListener(ClickMessageBtn);
    }

    private void ClickMessageBtn()
    {
        // The two Chinese cases are identical. Only English switches to the Y-prefixed fields.
        switch (LanguageSettings.CurrentLanguage)
        {
            case Language.CHINESE_SIMPLIFIED:
                if (isOrderMessage)
                {
                    // The header text comes from id "2202" for order messages and "2201"
                    // otherwise.
                    MessageCache.Title = LanguageSettings.GetText("2202");
                    MessageCache.SystemTitle = string.Empty;
                    MessageCache.Content = msgData.Title;
                    MessageCache.IsOrderMessage = isOrderMessage;
                }
                else
                {
                    MessageCache.Title = LanguageSettings.GetText("2201");
                    MessageCache.SystemTitle = msgData.Title;
                    MessageCache.Content = msgData.Content;
                    MessageCache.IsOrderMessage = isOrderMessage;
                }

                break;

            case Language.CHINESE_TRADITIONAL:
                if (isOrderMessage)
                {
                    MessageCache.Title = LanguageSettings.GetText("2202");
                    MessageCache.SystemTitle = string.Empty;
                    MessageCache.Content = msgData.Title;
                    MessageCache.IsOrderMessage = isOrderMessage;
                }
                else
                {
                    MessageCache.Title = LanguageSettings.GetText("2201");
                    MessageCache.SystemTitle = msgData.Title;
                    MessageCache.Content = msgData.Content;
                    MessageCache.IsOrderMessage = isOrderMessage;
                }

                break;

            case Language.ENGLISH:
                if (isOrderMessage)
                {
                    MessageCache.Title = LanguageSettings.GetText("2202");
                    MessageCache.SystemTitle = string.Empty;
                    MessageCache.Content = msgData.YTitle;
                    MessageCache.IsOrderMessage = isOrderMessage;
                }
                else
                {
                    MessageCache.Title = LanguageSettings.GetText("2201");
                    MessageCache.SystemTitle = msgData.YTitle;
                    MessageCache.Content = msgData.YContent;
                    MessageCache.IsOrderMessage = isOrderMessage;
                }

                break;
        }


        // The view opens after the cache is filled, so MessageDetail reads the values set above.
        View.OpenViewInStack(ViewIndex.MessageDetail);
    }

    /// <summary>
    /// isOrder defaults to false, so callers that leave it out get the ordinary message layout.
    /// </summary>
    public void Set(MessageData data, bool isOrder = false)
    {
        // fonts must have an entry for each language index.
        messageName.font = fonts[LanguageSettings.CurrentLanguage];

        msgData = data;

        isOrderMessage = isOrder;

        string title = string.Empty;

        // For a language value outside these cases, title stays empty and the item shows a blank
        // name.
        switch (LanguageSettings.CurrentLanguage)
        {
            case Language.CHINESE_SIMPLIFIED:
                title = data.Title;
                break;
            case Language.CHINESE_TRADITIONAL:
                title = data.Title;
                break;
            case Language.ENGLISH:
                title = data.YTitle;
                break;
        }

        // Titles over 14 characters are cut and get "...". For example, a 20-character title
        // becomes its first 14 characters plus "...", 17 in total.
        if (title.Length > 14)
        {
            messageName.text = title.Substring(0, 14) + "...";
        }
        else
        {
            messageName.text = title;
        }
    }
}
