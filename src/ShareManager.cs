/*
 * Wraps a Java ShareUtils class for WeChat on Android. It registers the app with the current Unity
 * activity and an app id, checks whether WeChat is installed, and shares images or text to a
 * scene. Instance creates a hidden-singleton GameObject on first access. Each method builds a
 * fresh AndroidJavaClass and makes a static call.
 */
using UnityEngine;

public class ShareManager : MonoBehaviour
{
    private static ShareManager instance;
    public static ShareManager Instance
    {
        get
        {
            if (instance == null)
            {
                // The first access creates a GameObject named after the type and attaches the
                // component to it. Later accesses reuse the cached instance.
                var go = new GameObject();
                instance = go.AddComponent<ShareManager>();
                go.name = instance.GetType().ToString();
            }
            return instance;
        }
    }

    /// <summary>
    /// Each value is cast to int before going to Java, so the numbers must match what the Java side
    /// expects.
    /// </summary>
    public enum WXScene
    {
        Session = 0,
        Timeline = 1,
        Favorite = 2
    }

    public static string WechatAppId = "xxx";
    static string shareUtils = "com.xxx.xxx.xxx.ShareUtils";

    /// <summary>
    /// Registration passes UnityPlayer.currentActivity along with WechatAppId.
    /// </summary>
    public void RegisterAppWechat()
    {
        var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        var share_utils = new AndroidJavaClass(shareUtils);
        share_utils.CallStatic("RegisterToWechat", activity, WechatAppId);
    }

    #region Wechat Share Image/Text
    public bool IsWechatInstalled()
    {
        var share_utils = new AndroidJavaClass(shareUtils);
        return share_utils.CallStatic<bool>("IsWechatInstalled");
    }

    /// <summary>
    /// data and dataThumb go to Java as byte arrays, together with the scene as an int.
    /// </summary>
    public void ShareImage(ShareManager.WXScene scene, byte[] data, byte[] dataThumb)
    {
        var share_utils = new AndroidJavaClass(shareUtils);
        share_utils.CallStatic("ShareImage", (int)scene, data, dataThumb);
    }

    public void ShareText(ShareManager.WXScene scene, string content)
    {
        var share_utils = new AndroidJavaClass(shareUtils);
        share_utils.CallStatic("ShareText", (int)scene, content);
    }
    #endregion 
}
