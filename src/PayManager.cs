using UnityEngine;

/// <summary>
/// Forwards pay requests to the OrderPay endpoint and the resulting order info to an Android
/// plugin.
/// </summary>
public class PayManager : MonoBehaviour {
    // The one (and only one) instance.
    static PayManager instance;

    // The Android Java object.
    AndroidJavaObject pluginObject;

    // The Android Java class name.
    public string className = "com.telbelix.xdhz.MyPluginClass";

    /// <summary>
    /// Property to get the instance.
    /// </summary>
    public static PayManager Instance
    {
        // Stays null until Start has run.
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Called by Unity when starting.
    /// </summary>
    private void Start()
    {
        // Save the instance.
        instance = this;

        // Init the plugin object.
        pluginObject = new
          AndroidJavaClass(className).
          CallStatic<AndroidJavaObject>("GetInstance", name);
    }

    /// <summary>
    /// msg must be JSON matching RecPayInfo.
    /// </summary>
    public void Pay(string msg)
    {
        RecPayInfo data = JsonHelper.ParseMsg<RecPayInfo>(msg);

        StartCoroutine(HttpHelper.SendRequest(data, UrlHelper.OrderPay, ResponseCallback));
    }

    public void Pay(string orderRecId, string paytype)
    {
        RecPayInfo data = new RecPayInfo();
        data.orderRecId = orderRecId;
        data.paytype = paytype;
        Debug.Log("调用支付宝Pay方法 : " + data.orderRecId + "  " + data.paytype);
        StartCoroutine(HttpHelper.SendRequest(data, UrlHelper.OrderPay, ResponseCallback));
    }

    private void ResponseCallback(string msg)
    {
        RecOrderInfo data = JsonHelper.ParseMsg<RecOrderInfo>(msg);

        // Only a Success message reaches the plugin; a failure is just logged, with nothing shown
        // to the user.
        if (data.Message == MsgHelper.Success)
        {
            Debug.Log("orderInfo : " + data.Data.orderinfo);
            // HTML entities are decoded, e.g. "&amp;" becomes "&", before the text goes to aliPay.
            string finalOrderinfo = System.Web.HttpUtility.HtmlDecode(data.Data.orderinfo);
            Debug.Log("orderInfo2 : " + finalOrderinfo);
            // Throws if Start has not created the plugin object yet.
            pluginObject.Call("aliPay", finalOrderinfo);
        }
        else
        {
            Debug.Log("获取orderInfo失败.");
        }
    }

    /// <summary>
    /// Plugin callback method.
    /// </summary>
    public void PluginCallBack(string text)
    {
        // The plugin's text is shown as it is in the fade prompt.
        PromptHelper.Msg = text;
        View.OpenViewNoStack(ViewIndex.FadePrompt);
    }
}
