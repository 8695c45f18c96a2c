/*
 * Keeps the signed-in user's identity and the audio settings in static properties for the whole
 * app. The two save methods only copy values into memory, while Logout also writes the local user
 * table through DBHelper before resetting the fields. The identity values feed request bodies; for
 * example, PostDataHelper.KeChengList reads UserID and LastLoginID on each access.
 */
using UnityEngine;
using SimpleSQL;

public class UserHelper
{
    /// <summary>
    /// Starts as an empty string rather than null, so requests built before login send an empty id.
    /// The other string properties start null until they are set.
    /// </summary>
    private static string userID = string.Empty;
    public static string UserID
    {
        get
        {
            return userID;
        }
        set
        {
            userID = value;
        }
    }

    private static string lastLoginID = string.Empty;
    public static string LastLoginID
    {
        get
        {
            return lastLoginID;
        }
        set
        {
            lastLoginID = value;
        }
    }

    public static string ThirdPartyID { get; set; }

    public static string NickName { get; set; }

    //头像url
    public static string HeadImgUrl { get; set; }

    //当前头像
    public static Sprite CurrentHeadImg { get; set; }

    public static string Phone { get; set; }

    public static string LoginType { get; set; }

    public static bool VolumnStatus { get; set; }

    public static float VolumnValue { get; set; }

    public static bool MusicStatus { get; set; }

    public static float MusicValue { get; set; }

    /// <summary>
    /// Writes user row 5 as "0" and row 1 as Visitor before clearing memory, so local state shows
    /// logged out even if the app stops right after.
    /// </summary>
    public static void Logout()
    {
        DBHelper.ModifyUserTable(5, "0");
        DBHelper.ModifyUserTable(1, LoginTypeStr.Visitor);
        UserID = string.Empty;
        LastLoginID = string.Empty;
        NickName = string.Empty;
        Phone = string.Empty;
        HeadImgUrl = string.Empty;
        CurrentHeadImg = null;
        ThirdPartyID = string.Empty;
        // Login type goes back to Visitor instead of being cleared.
        LoginType = LoginTypeStr.Visitor;
    }

    /// <summary>
    /// Copies only the values given. ThirdPartyID is left as it was, and nothing is written to the
    /// database.
    /// </summary>
    public static void PhoneLoginSaveUserInfo(string userId, string lastLoginId, string phone, string nickname, string headImgUrl, string loginType)
    {
        UserHelper.UserID = userId;
        UserHelper.LastLoginID = lastLoginId;
        UserHelper.Phone = phone;
        UserHelper.NickName = nickname;
        UserHelper.HeadImgUrl = headImgUrl;
        UserHelper.LoginType = loginType;
    }

    /// <summary>
    /// Makes the same assignments as PhoneLoginSaveUserInfo.
    /// </summary>
    public static void WXLoginSaveUserInfo(string userId, string lastLoginId, string phone, string nickname, string headImgUrl, string loginType)
    {
        UserHelper.UserID = userId;
        UserHelper.LastLoginID = lastLoginId;
        UserHelper.Phone = phone;
        UserHelper.NickName = nickname;
        UserHelper.HeadImgUrl = headImgUrl;
        UserHelper.LoginType = loginType;
    }
}
