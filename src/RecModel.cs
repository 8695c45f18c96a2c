/*
 * Response shapes for JSON replies, where each public field's name, case included, is the JSON key
 * it receives when a reply is mapped by name, as LitJson's JsonMapper does. Most server replies
 * share one envelope of Flag, Message, Data and StateCode. Data is typed per endpoint as a single
 * object, a list or a plain string, and list replies add a Total count. The callers in WXManager
 * decide success by comparing Message with MsgHelper.Success, not by reading Flag. RecAccessToken
 * and RecPayInfo are outside the envelope: the first holds WeChat's OAuth token reply, and the
 * second is filled locally and sent as a payment request body.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Fields follow the WeChat OAuth access-token reply; Json_Access_Token uses only access_token and
/// openid, to build the user-info request.
/// </summary>
public class RecAccessToken
{
    public string access_token;
    public int expires_in;
    public string refresh_token;
    public string openid;
    public string scope;
}

public class RecBindMobile
{
    public bool Flag;
    public string Message;
    public BindData Data;
    public string StateCode;
}

public class BindData
{
    public string State;
    public string Id;
    public string UserName;
    public string HeadImg;
    public string NickName;
    public string Sex;
    public string Phone;
    public string LastLoginId;
    public string CreateTime;
}

/// <summary>
/// Data is a list of entries, each pairing a Word and its AudioUrl with step and game ids and an
/// errWord list of strings.
/// </summary>
public class RecGetPumpkin
{
    public bool Flag;
    public string Message;
    public List<PumpkinData> Data;
    public string StateCode;
}

public class PumpkinData
{
    public string StepId;
    public string Word;
    public string AudioUrl;
    public string GameId;
    public List<string> errWord;
}

/// <summary>
/// Envelope whose Data is a bare string rather than an object.
/// </summary>
public class RecGetyzm
{
    public bool Flag;
    public string Message;
    public string Data;
    public string StateCode;
}

public class RecKeChengList
{
    /// <summary>
    /// Total arrives as its own field beside the Data list, so it can differ from Data.Count when
    /// results are paged.
    /// </summary>
    public int Total;
    public bool Flag;
    public string Message;
    public List<CourseData> Data;
    public string StateCode;
}

public class CourseData
{
    public string Id;
    public string MingCheng;
    public string FMingCheng;
    public string YMingCheng;
    public string FenLei;
    /// <summary>
    /// WordStockJson is kept as raw text; nothing in this mapping turns it into WordStock objects.
    /// </summary>
    public string WordStockJson;
    public int Sort;
    public string CreateTime;
}

public class WordStock
{
    public string Id;
    public string JianTiZi;
    public string FanTiZi;
}

public class RecLogin
{
    public bool Flag;
    public string Message;
    public LoginData Data;
    public string StateCode;
}

public class LoginData
{
    public string Id;
    public string UserName;
    public string HeadImg;
    public string NickName;
    public string Phone;
    public string LastLoginId;
    public string CreateTime;
}

/// <summary>
/// WXManager.ResponseCallback treats a successful reply with null Data as a cue to open the
/// BindPhone view; when Data is present it saves the user and finishes login.
/// </summary>
public class RecLoginFastNew
{
    public bool Flag;
    public string Message;
    public LoginFastNewData Data;
    public string StateCode;
}

/// <summary>
/// Same envelope as RecLoginFastNew, but Data is a plain string.
/// </summary>
public class RecLoginFastNew2
{
    public bool Flag;
    public string Message;
    public string Data;
    public string StateCode;
}

public class LoginFastNewData
{
    public string Id;
    public string UserName;
    public string HeadImg;
    public string NickName;
    public string Sex;
    public string Phone;
    public string LastLoginId;
    public string CreateTime;
    public string State;
}

public class RecMessageList
{
    public int Total;
    public bool Flag;
    public string Message;
    public List<MessageData> Data;
    public string StateCode;
}

public class MessageData
{
    public string Id;
    public string MessagesId;
    public int IsRead;
    public string Title;
    public string FTitle;
    public string YTitle;
    public string Content;
    public string FContent;
    public string YContent;
    public string CreateTime;
}

public class RecOfficialPhone
{
    public bool Flag;
    public string Message;
    public PhoneData Data;
    public string StateCode;
}

public class PhoneData
{
    public string Id;
    public string Phone;
    public string CreateTime;
}

public class RecOrderInfo
{
    public int Total;
    public bool Flag;
    public string Message;
    public OrderInfo Data;
    public string StateCode;
}

public class OrderInfo
{
    public string orderinfo;
}

/// <summary>
/// Despite the Rec prefix, WXManager fills this locally and sends it as the body of the OrderPay
/// request.
/// </summary>
public class RecPayInfo
{
    public string orderRecId;
    public string paytype;
}

public class RecRegister
{
    public bool Flag;
    public string Message;
    public UserData Data;
    public string StateCode;
}

public class UserData
{
    public string UserId;
    public string LastLoginId;
}

public class RecSystemSetupInfo
{
    public bool Flag;
    public string Message;
    public InfoData Data;
    public string StateCode;
}

public class InfoData
{
    public string Id;
    public string Content;
    public string FContent;
    public string YContent;
    public string Img;
    public string type;
}

public class RecWXPayPara
{
    public int Total;
    public bool Flag;
    public string Message;
    public WXPayPara Data;
    public string StateCode;
}

/// <summary>
/// ResponseCallbackByPay passes every field here except appid to the plugin's WechatPay call; appid
/// is only logged.
/// </summary>
public class WXPayPara
{
    public string appid;
    public string partnerid;
    public string prepayid;
    public string package;
    public string noncestr;
    public string timestamp;
    public string sign;
}

public class RecZiKuInfo
{
    public int Total;
    public bool Flag;
    public string Message;
    public ZiKuData Data;
    public string StateCode;
}

/// <summary>
/// List form of RecZiKuInfo: the same ZiKuData entries, held in a list, plus a Total count.
/// </summary>
public class RecZiKuList
{
    public int Total;
    public bool Flag;
    public string Message;
    public List<ZiKuData> Data;
    public string StateCode;
}

public class ZiKuData
{
    public string Id;
    public string JianTiZi;
    public string FanTiZi;
    public string PinYin;
    public string JParaphrase;
    public string FParaphrase;
    public string YParaphrase;
    public string JianTiCiYu;
    public string FanTiCiYu;
    public string JianTiJinYiCi;
    public string FanTiJinCi;
    public string JianTiShiPin;
    public string FanTiShiPin;
    /// <summary>
    /// BoFangShuLiang is the only numeric field of ZiKuData; all the others, CreateTime included,
    /// arrive as strings.
    /// </summary>
    public int BoFangShuLiang;
    public string Remark;
    public string CreateTime;
}
