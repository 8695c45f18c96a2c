/// <summary>
/// 发送给服务器的数据帮助类
/// </summary>

public class PostDataHelper
{
    private static SendKeChengList keChengList = new SendKeChengList();
    /// <summary>
    /// Every read copies the current UserHelper.UserID and LastLoginID into the cached object. A
    /// list request built before login, or before the ids change, therefore still carries the
    /// current ids. The setter replaces the object, and the next read overwrites its ids again.
    /// </summary>
    public static SendKeChengList KeChengList
    {
        get
        {
            keChengList.userId = UserHelper.UserID;
            keChengList.lastLoginId = UserHelper.LastLoginID;
            return keChengList;
        }
        set
        {
            keChengList = value;
        }
    }

    /// <summary>
    /// Like the other request bodies below, this stays null until its Generate method runs. The
    /// matching Generate call must come before any request sends it, such as AboutUsView's
    /// SystemSetUpInfo request.
    /// </summary>
    public static SendZiKuList ZiKuList { get; set; }

    public static SendGetyzm Getyzm { get; set; }

    public static SendRegister Register { get; set; }

    public static SendSystemSetUpInfo SystemSetUpInfo { get; set; }

    public static SendFindPwd FindPwd { get; set; }

    public static SendZiKuInfo ZiKuInfo { get; set; }

    public static SendMessageList MessageList { get; set; }

    public static SendLogin Login { get; set; }

    public static SendLoginFastNew LoginFastNew { get; set; }

    /// <summary>
    /// Mall, MiniGame and ZiKuBoFangLiang hold finished URLs rather than request bodies, and are
    /// built from the templates in UrlHelper.
    /// </summary>
    public static string Mall { get; set; }

    public static string MiniGame { get; set; }

    public static SendUserInfoEdit UserInfoEdit { get; set; }

    public static SendUpdateHeadImg UpdateHeadImg { get; set; }

    public static SendGetPumpkin GetPumpkin { get; set; }

    public static SendBindMobile BindMobile { get; set; }

    public static string ZiKuBoFangLiang { get; set; }

    public static void GenerateKeChengList(string courseID)
    {
        // This assigns through the property setter. Device type is fixed to android here and in
        // GenerateMessageList, while GenerateUserInfoEdit takes it as a parameter.
        KeChengList = new SendKeChengList
        {
            page = new Page(1, 50),
            fenlei = courseID,
            userId = UserHelper.UserID,
            lastLoginId = UserHelper.LastLoginID,
            devicetype = "android"
        };
    }

    /// <summary>
    /// This overload always asks for page 1. The int overload below can ask for any page with the
    /// same second Page argument, 30. A string argument picks this overload, so
    /// GenerateZiKuList("x") never reaches the other one.
    /// </summary>
    public static void GenerateZiKuList(string condition)
    {
        ZiKuList = new SendZiKuList
        {
            page = new Page(1, 30),
            hanzi = condition
        };
    }
    public static void GenerateZiKuList(int pageIndex, string condition = "")
    {
        ZiKuList = new SendZiKuList
        {
            page = new Page(pageIndex, 30),
            hanzi = condition
        };
    }

    public static void GenerateGetyzm(string phone, string type)
    {
        Getyzm = new SendGetyzm()
        {
            userName = phone,
            type = type
        };
    }

    public static void GenerateRegister(string nickName, string userName, string phone, string yzm, string password)
    {
        Register = new SendRegister
        {
            nickName = nickName,
            userName = userName,
            Phone = phone,
            yzm = yzm,
            pwd = password
        };
    }

    public static void GenerateSetUpInfo(string type)
    {
        SystemSetUpInfo = new SendSystemSetUpInfo
        {
            type = type
        };
    }

    public static void GenerateFindPwd(string name, string pwd, string yzm)
    {
        FindPwd = new SendFindPwd
        {
            userName = name,
            newPwd = pwd,
            yzm = yzm
        };
    }

    public static void GenerateZiKuInfo(string id)
    {
        ZiKuInfo = new SendZiKuInfo
        {
            id = id
        };
    }

    /// <summary>
    /// Takes the ids as arguments instead of reading UserHelper the way KeChengList does.
    /// </summary>
    public static void GenerateMessageList(string userId, string lastLoginId)
    {
        MessageList = new SendMessageList
        {
            page = new Page(1, 50),
            userId = userId,
            lastLoginId = lastLoginId,
            devicetype = "android"
        };
    }

    public static void GenerateLogin(string userName, string pwd, string deviceToken, string deviceType, string lang)
    {
        Login = new SendLogin
        {
            userName = userName,
            pwd = pwd,
            deviceToken = deviceToken,
            deviceType = deviceType,
            YuYan = lang
        };
    }

    public static void GenerateLoginFastNew(string loginType, string id, string nickName, string headImg, string yuyan)
    {
        LoginFastNew = new SendLoginFastNew
        {
            loginType = loginType,
            identity = id,
            nickName = nickName,
            headImg = headImg,
            YuYan = yuyan
        };
    }

    public static void GenerateMall(string userID, string yuyan)
    {
        // Placeholders are filled in the template's order: language, user id, then the Unix time
        // in seconds, so URLs generated in different seconds differ. The log line calls
        // GetTimeStamp again and may show a later second than the one in the URL.
        Mall = string.Format(UrlHelper.Mall, yuyan, userID, GetTimeStamp(true));
        UnityEngine.Debug.Log("timestamp : " + GetTimeStamp(true));
    }

    public static void GenerateMiniGame(string courseID, string userID, string yuyan)
    {
        // Argument order must match the template's placeholders: course id, user id, language.
        MiniGame = string.Format(UrlHelper.MiniGame, courseID, userID, yuyan);
    }

    public static void GenerateUserInfoEdit(string headImg, string nickName, string userId, string lastId, string devicetype)
    {
        UserInfoEdit = new SendUserInfoEdit
        {
            headImg = headImg,
            nickName = nickName,
            userId = userId,
            lastLoginId = lastId,
            devicetype = devicetype
        };
    }

    public static void GenerateUpdateHeadImg(string userId, string headImg)
    {
        UpdateHeadImg = new SendUpdateHeadImg
        {
            userId = userId,
            headImg = headImg
        };
    }

    public static void GenerateGetPumpkin(string courseId)
    {
        GetPumpkin = new SendGetPumpkin
        {
            courseId = courseId
        };
    }

    public static void GenerateBindMobile(string phone, string yzm, string loginType, string identity, string nickName, string headImg, string yuyan)
    {
        BindMobile = new SendBindMobile()
        {
            phone = phone,
            yzm = yzm,
            loginType = loginType,
            identity = identity,
            nickName = nickName,
            headImg = headImg,
            YuYan = yuyan
        };
    }

    public static void GenerateZiKuBoFangLiang(string id)
    {
        // The id is inserted into the URL's query string as given, without escaping.
        ZiKuBoFangLiang = string.Format(UrlHelper.ZiKuBoFangLiang, id);
    }

    /// <summary>
    /// 获取当前时间戳
    /// </summary>
    /// <param name="inSeconds"></param>
    /// <returns></returns>
    public static long GetTimeStamp(bool inSeconds = true)
    {
        // Measures from the Unix epoch in UTC.
        System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        long ret;
        // Convert.ToInt64 rounds to the nearest whole value, with ties going to even, rather than
        // truncating: 10.6 seconds becomes 11 and 10.5 becomes 10.
        if (inSeconds)
            ret = System.Convert.ToInt64(ts.TotalSeconds);
        else
            ret = System.Convert.ToInt64(ts.TotalMilliseconds);
        return ret;
    }
}
