/*
 * Lists system and order messages in two separate containers. Refresh builds one message-list post
 * data from UserID and LastLoginID and sends it to two URLs. ResponseCallback and
 * OrderResponseCallback each rebuild their own list from the reply, keeping only items that have
 * text in the current language. Both no-data images are hidden when the requests start, and each
 * callback turns its own on only when the server returns an empty list.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageView : View
{
    [SerializeField]
    private Button returnBtn;

    [SerializeField]
    private GameObject messageItem;
    [SerializeField]
    private Transform systemMessageParent;
    [SerializeField]
    private Transform orderMessageParent;
    [SerializeField]
    private GameObject noSystemDataImage;
    [SerializeField]
    private GameObject noOrderDataImage;

    [SerializeField]
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();

        // add callback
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

        PostDataHelper.GenerateMessageList(UserHelper.UserID, UserHelper.LastLoginID);
        // The same PostDataHelper.MessageList is sent to both the system and the order URL; each
        // coroutine finishes on its own, so the two replies may arrive in either order.
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.MessageList, UrlHelper.MessageList, ResponseCallback));

        //订单消息
        
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.MessageList, UrlHelper.OrderMessageList, OrderResponseCallback));

        // These run right after the requests start and before any reply, so a callback that gets
        // an empty list can still turn its image on.
        noSystemDataImage.SetActive(false);
        noOrderDataImage.SetActive(false);
    }

    protected override void GoBack()
    {
        View.CloseView();
    }


    private void ClickReturnBtn()
    {
        GoBack();
    }

    private void ResponseCallback(string msg)
    {
        // Unity's Destroy removes objects at the end of the frame, so childCount does not shrink
        // during this loop and every old item is cleared.
        for (int i = 0; i < systemMessageParent.childCount; i++)
        {
            Destroy(systemMessageParent.GetChild(i).gameObject);
        }

        RecMessageList recMessageList = JsonHelper.ParseMsg<RecMessageList>(msg);

        // A null Message is treated as success here; any other value leaves the list empty with
        // the no-data image hidden.
        if (recMessageList.Message == null)
        {
            for (int i = 0; i < recMessageList.Data.Count; i++)
            {
                switch (LanguageSettings.CurrentLanguage)
                {
                    case Language.ENGLISH:
                        // English needs YContent, simplified and traditional Chinese need
                        // Content (the fields MessageItem shows), so items without text for the
                        // current language are skipped.
                        if (string.IsNullOrEmpty(recMessageList.Data[i].YContent))
                        {
                            continue;
                        }
                        Instantiate(messageItem, systemMessageParent).GetComponent<MessageItem>().Set(recMessageList.Data[i]);
                        break;
                    case Language.CHINESE_SIMPLIFIED:
                        if (string.IsNullOrEmpty(recMessageList.Data[i].Content))
                        {
                            continue;
                        }
                        Instantiate(messageItem, systemMessageParent).GetComponent<MessageItem>().Set(recMessageList.Data[i]);
                        break;
                    case Language.CHINESE_TRADITIONAL:
                        if (!string.IsNullOrEmpty(recMessageList.Data[i].Content))
                        {
                            Instantiate(messageItem, systemMessageParent).GetComponent<MessageItem>().Set(recMessageList.Data[i]);
                        }
                        break;
                }
            }

            // Only an empty server list shows the no-data image; if filtering skips every item,
            // the list stays empty and the image stays hidden.
            if (recMessageList.Data.Count == 0)
            {
                noSystemDataImage.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Same rules as the system list, but filtered on YTitle for English and Title otherwise, and
    /// marked as order messages.
    /// </summary>
    private void OrderResponseCallback(string msg)
    {
        // Old order items are cleared the same way before the reply is parsed.
        for (int i = 0; i < orderMessageParent.childCount; i++)
        {
            Destroy(orderMessageParent.GetChild(i).gameObject);
        }

        RecMessageList recMessageList = JsonHelper.ParseMsg<RecMessageList>(msg);

        if (recMessageList.Message == null)
        {
            for (int i = 0; i < recMessageList.Data.Count; i++)
            {
                Debug.Log("count : " + recMessageList.Data.Count);
                
                switch (LanguageSettings.CurrentLanguage)
                {
                    case Language.ENGLISH:
                        if (string.IsNullOrEmpty(recMessageList.Data[i].YTitle))
                        {
                            continue;
                        }
                        Instantiate(messageItem, orderMessageParent).GetComponent<MessageItem>().Set(recMessageList.Data[i], true);
                        break;
                    case Language.CHINESE_SIMPLIFIED:
                        if (string.IsNullOrEmpty(recMessageList.Data[i].Title))
                        {
                            continue;
                        }
                        Instantiate(messageItem, orderMessageParent).GetComponent<MessageItem>().Set(recMessageList.Data[i], true);
                        break;
                    case Language.CHINESE_TRADITIONAL:

                        Debug.Log("s");
                        if (!string.IsNullOrEmpty(recMessageList.Data[i].Title))
                        {
                            Debug.Log("sss : " + recMessageList.Data[i].YContent);
                            Instantiate(messageItem, orderMessageParent).GetComponent<MessageItem>().Set(recMessageList.Data[i], true);
                        }
                        break;
                }
            }

            // As with system messages, only a server list with no items turns on the order no-data
            // image.
            if (recMessageList.Data.Count == 0)
            {
                noOrderDataImage.SetActive(true);
            }
        }
    }

}
