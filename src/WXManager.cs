/*
 * Connects the app to WeChat through an Android plugin object and the server. Login runs as a
 * chain. WechatLogin asks the plugin to start. Json_Access_Token takes the token JSON and requests
 * the WeChat user-info URL. Json_UserInfo reads the openid, nickname and avatar, may swap the last
 * two for locally stored values, and posts a fast-login request. ResponseCallback then either
 * completes the login or routes to phone binding. Payment posts the order to the server and hands
 * the returned signed parameters to the plugin. Start must have run first, since it sets Instance
 * and creates the plugin object.
 */
using LitJson;
using UnityEngine;

public class WXManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so Instance stays null until this component has started; WebControl
    /// reaches WechatPay through it.
    /// </summary>
    private static WXManager instance;
    public static WXManager Instance { get { return instance; } }

    public string className = "com.telbelix.xdhz12.MyPluginClass";
    private AndroidJavaObject pluginObject;

    readonly string getAccessToken = "https://api.weixin.qq.com/sns/oauth2/access_token?appid={0}&secret={1}&code={2}&grant_type=authorization_code";
    readonly string userInfo= "https://api.weixin.qq.com/sns/userinfo?access_token={0}&openid={1}";
    private readonly string WX_APPID = "YOUR_WX_APPID";
    readonly string WX_SECRET = "YOUR_WX_SECRET";

    void Start()
    {
        instance = this;
        // The Java class's static GetInstance receives this GameObject's name and returns the
        // object that every later plugin call goes through.
        pluginObject = new AndroidJavaClass(className).CallStatic<AndroidJavaObject>("GetInstance", gameObject.name);
    }

    /// <summary>
    /// 微信登录
    /// </summary>
    public void WechatLogin()
    {
        pluginObject.Call("WechatLogin");
    }

    public void WechatPay(string orderRecId,string paytype)
    {
        RecPayInfo recPayInfo = new RecPayInfo();
        recPayInfo.orderRecId = orderRecId;
        recPayInfo.paytype = paytype;
        Debug.Log("调用微信Pay方法 : " + recPayInfo.orderRecId + "  " + recPayInfo.paytype);
        // RecPayInfo is sent as the OrderPay request body, and the reply goes to
        // ResponseCallbackByPay.
        StartCoroutine(HttpHelper.SendRequest(recPayInfo, UrlHelper.OrderPay, ResponseCallbackByPay));
    }

    /// <summary>
    /// 分享网页
    /// </summary>
    public void ShareWebPage(ShareManager.WXScene scene, string url, string title, string content, byte[] thumb)
    {
        pluginObject.Call("ShareWebPage", (int)scene, url, title, content, thumb);
    }


    /// <summary>
    /// 获取的token字符串
    /// </summary>
    /// <param name="msg"></param>
    public void Json_Access_Token(string msg)
    {
        RecAccessToken recAccessToken= JsonHelper.ParseMsg<RecAccessToken>(msg);
        string url = string.Format(userInfo, recAccessToken.access_token, recAccessToken.openid);
        Debug.Log("ixnoriaUnity openid : " + recAccessToken.openid);
        StartCoroutine(HttpHelper.SendRequest(url, Json_UserInfo));
    }

    /// <summary>
    /// Shows the given text as a fade prompt. Of the listed cases, only the share-success text is
    /// replaced with localized text; any other string, listed or not, is shown unchanged.
    /// </summary>
    public void WXResponse(string msg)
    {
        switch (msg)
        {
            case "支付成功":
            case "支付失败":
            case "取消支付":
                break;
            case "分享成功":
                msg = LanguageSettings.GetText("2529");
                break;
            case "取消分享":
            case "分享失败":
            case "未知原因":
                break;
        }

        PromptHelper.Msg = msg;
        View.OpenViewNoStack(ViewIndex.FadePrompt);
    }

    void Json_UserInfo(string msg)
    {
        JsonData jsonData = JsonMapper.ToObject(msg);
        string thirdPartyID = jsonData["openid"].ToString();
        string nickname = jsonData["nickname"].ToString();
        string headImgUrl = jsonData["headimgurl"].ToString();

        // Local overrides are applied before the values are both sent and stored in UserHelper;
        // ResponseCallback later passes UserHelper.ThirdPartyID on to LoginStatus.
        headImgUrl= FilterHeadImg(headImgUrl);
        nickname = FilterNickname(nickname);
        PostDataHelper.GenerateLoginFastNew("WX", thirdPartyID, nickname, headImgUrl, LanguageSettings.GetLanguage());
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.LoginFastNew, UrlHelper.LoginFastNew, ResponseCallback));

        UserHelper.ThirdPartyID = thirdPartyID;
        UserHelper.NickName = nickname;
        UserHelper.HeadImgUrl = headImgUrl;
    }

    void ResponseCallback(string msg)
    {
        RecLoginFastNew recLoginFastNew = JsonHelper.ParseMsg<RecLoginFastNew>(msg);
        // Success is judged by Message matching MsgHelper.Success, not by Flag; a successful reply
        // with null Data opens BindPhone instead of finishing login.
        if (recLoginFastNew.Message == MsgHelper.Success)
        {
            if (recLoginFastNew.Data != null)
            {
                UserHelper.WXLoginSaveUserInfo(recLoginFastNew.Data.Id, recLoginFastNew.Data.LastLoginId,recLoginFastNew.Data.Phone, recLoginFastNew.Data.NickName, recLoginFastNew.Data.HeadImg, LoginTypeStr.WeChat);
                LoginStatus.ThirdPartyLoginSuccess(LoginTypeStr.WeChat, recLoginFastNew.Data.Id, recLoginFastNew.Data.NickName, recLoginFastNew.Data.HeadImg, recLoginFastNew.Data.Phone, UserHelper.ThirdPartyID);

                View.CloseAllViewInStack();
                PromptHelper.Msg = LanguageSettings.GetText("2521");
                View.OpenViewNoStack(ViewIndex.FadePrompt);
            }
            else
            {
                View.OpenViewInStack(ViewIndex.BindPhone);
            }
        }
        else
        {
            PromptHelper.Msg = recLoginFastNew.Message;
            View.OpenViewNoStack(ViewIndex.FadePrompt);
        }
    }

    /// <summary>
    /// If row 19's Status is "1", the avatar URL becomes row 21's Status; otherwise the WeChat
    /// value is kept. FilterNickname does the same with rows 20 and 22.
    /// </summary>
    string FilterHeadImg(string headImgUrl)
    {
        User user = DBHelper.DynamicQuery<User>(19);
        if (user != null && user.Status == "1")
        {
            user = DBHelper.DynamicQuery<User>(21);
            headImgUrl = user.Status;
        }
        return headImgUrl;
    }

    string FilterNickname(string nickname)
    {
        User user = DBHelper.DynamicQuery<User>(20);
        if (user != null && user.Status == "1")
        {
            user = DBHelper.DynamicQuery<User>(22);
            nickname = user.Status;
        }
        return nickname;
    }

    void ResponseCallbackByPay(string msg)
    {
        RecWXPayPara recWXPayPara = JsonHelper.ParseMsg<RecWXPayPara> (msg);
        // On success, the plugin gets partnerid, prepayid, package, noncestr, timestamp and sign
        // in that order, and appid is only logged. A failure is logged and nothing is shown to the
        // user.
        if (recWXPayPara.Message == MsgHelper.Success)
        {
            Debug.Log("微信支付参数 : " + recWXPayPara.Data.appid + " " + recWXPayPara.Data.partnerid + " " + recWXPayPara.Data.prepayid + " " + recWXPayPara.Data.package + " " + recWXPayPara.Data.noncestr + " " + recWXPayPara.Data.timestamp + " " + recWXPayPara.Data.sign);
            pluginObject.Call("WechatPay", recWXPayPara.Data.partnerid, recWXPayPara.Data.prepayid, recWXPayPara.Data.package, recWXPayPara.Data.noncestr, recWXPayPara.Data.timestamp, recWXPayPara.Data.sign);
        }
        else
        {
            Debug.Log("获取微信支付参数失败.");
        }
    }
}
