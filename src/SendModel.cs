/*
 * Request bodies sent to the server, one class per call, each holding only the parameters that
 * call takes. When an object is turned into JSON by field name, as LitJson does, these names and
 * their casing become the keys. So YuYan and Phone stay capitalised while the rest are camelCase.
 * List requests embed a Page for paging, and calls tied to a signed-in user add userId,
 * lastLoginId and devicetype.
 */
using LitJson;

public class SendBindMobile
{
    public string phone;
    public string yzm;
    public string loginType;
    public string identity;
    public string nickName;
    public string headImg;
    public string YuYan;
}

public class SendFindPwd
{
    public string userName;
    public string newPwd;
    public string yzm;
}

public class SendGetPumpkin
{
    public string courseId;
}

public class SendGetyzm
{
    public string userName;
    public string type;
}

public class SendKeChengList
{
    /// <summary>
    /// page nests as an object carrying PageIndex and PageSize.
    /// </summary>
    public Page page;
    public string fenlei;
    public string userId;
    public string lastLoginId;
    public string devicetype;
}

public class SendLogin
{
    public string userName;
    public string pwd;
    public string deviceToken;
    public string deviceType;
    public string YuYan;
}

public class SendLoginFastNew
{
    public string loginType;
    public string identity;
    public string nickName;
    public string headImg;
    public string YuYan;
}

public class SendMessageDetail
{
    public string messageId;
    public string userId;
    public string lastLoginId;
    public string devicetype;
}

public class SendMessageList
{
    public Page page;
    public string userId;
    public string lastLoginId;
    public string devicetype;
}

/// <summary>
/// Same two fields as RecPayInfo, which WXManager.WechatPay sends instead.
/// </summary>
public class SendOrderPay
{
    public string orderRecId;
    public string paytype;
}

public class SendRegister
{
    public string nickName;
    public string userName;
    public string pwd;
    public string yzm;
    public string Phone;
}

public class SendSystemSetUpInfo
{
    public string type;
}

public class SendUpdateHeadImg
{
    public string userId;
    public string headImg;
}

public class SendUserInfoEdit
{
    public string headImg;
    public string nickName;
    public string userId;
    public string lastLoginId;
    public string devicetype;
}

public class SendZiKuInfo
{
    public string id;
}

public class SendZiKuList
{
    public Page page;
    public string hanzi;
}
