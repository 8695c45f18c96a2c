using UnityEngine;

public class LoginStatus
{
    public static void AutoLogin()
    {
        User autoLoginData = DBHelper.DynamicQuery<User>(5);

        if (autoLoginData != null)
        {
            if (autoLoginData.Status != "0")
            {
                if (autoLoginData.Status == "1")
                {
                    User loginTypeData = DBHelper.DynamicQuery<User>(1);

                    if (loginTypeData.Status == LoginTypeStr.Phone)
                    {
                        User phoneData = DBHelper.DynamicQuery<User>(2);
                        User pwdData = DBHelper.DynamicQuery<User>(3);

                        if (phoneData != null && pwdData != null)
                        {
                            PostDataHelper.GenerateLogin(phoneData.Status, pwdData.Status, SystemInfo.deviceUniqueIdentifier, DeviceType(), LanguageSettings.GetLanguage());
                        }
                    }
                    else if (loginTypeData.Status == LoginTypeStr.WeChat)
                    {
                        User weChatIdData = DBHelper.DynamicQuery<User>(12);
                        User weChatNickNameData = DBHelper.DynamicQuery<User>(22);
                        User weChatHeadImageData = DBHelper.DynamicQuery<User>(21);

                        PostDataHelper.GenerateLoginFastNew("WX", weChatIdData.Status, weChatNickNameData.Status, weChatHeadImageData.Status, LanguageSettings.GetLanguage());
                    }
                }
            }
        }
        else
        {
            DBHelper.ModifyUserTable(5, "0");
            DBHelper.ModifyUserTable(1, LoginTypeStr.Visitor);
        }

    }

    /// <summary>
    /// The device type the phone login sends, for the sign-in and the auto-login alike.
    /// </summary>
    public static string DeviceType()
    {
        string deviceType = "android";
#if UNITY_ANDROID
        deviceType = "android";
#elif UNITY_IOS
        deviceType = "ios";
#endif
        return deviceType;
    }

    public static void LoginSuccess(string loginType, string userId, string nickname, string headImg, string phone, string pwd)
    {
        DBHelper.ModifyUserTable(5, "1");
        DBHelper.ModifyUserTable(1, loginType);
        DBHelper.ModifyUserTable(10, userId);
        DBHelper.ModifyUserTable(11, nickname);
        DBHelper.ModifyUserTable(4, headImg);
        DBHelper.ModifyUserTable(2, phone);
        DBHelper.ModifyUserTable(3, pwd);
    }

    public static void ThirdPartyLoginSuccess(string loginType, string userId, string nickName, string headImg, string phone, string thirdPartyId)
    {
        DBHelper.ModifyUserTable(5, "1");
        DBHelper.ModifyUserTable(1, loginType);
        DBHelper.ModifyUserTable(10, userId);
        DBHelper.ModifyUserTable(22, nickName);
        DBHelper.ModifyUserTable(21, headImg);
        DBHelper.ModifyUserTable(2, phone);
        DBHelper.ModifyUserTable(12, thirdPartyId);
    }

}

public class LoginTypeStr
{
    public static readonly string Visitor = "1";
    public static readonly string Phone = "2";
    public static readonly string WeChat = "3";
}
