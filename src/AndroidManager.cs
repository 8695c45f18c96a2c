using UnityEngine;

/// <summary>
/// Bridge to an Android plugin object obtained in Start from the class named by className.
/// </summary>
public class AndroidManager : MonoBehaviour
{
    // The one (and only one) instance.
    static AndroidManager instance;

    // The Android Java object.
    AndroidJavaObject pluginObject;

    // The Android Java class name.
    public string className = "com.telbelix.xdhz11.MyPluginClass";

    /// <summary>
    /// Property to get the instance.
    /// </summary>
    public static AndroidManager Instance
    {
        // Stays null until Start has run, so callers in another Awake see null.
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

    public void CallPhone(string phone)
    {
        // Throws if called before Start has created the plugin object.
        pluginObject.Call("CallPhone", phone);
    }

    /// <summary>
    /// Plugin callback method.
    /// </summary>
    public void PluginCallBack(string text)
    {
        
    }
}
