/*
 * Starts the app: it loads localized text, attempts an automatic login from saved data, and opens
 * the Start view. Each frame, it maps the Escape key (Android back) to View.BackView.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameRoot : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Language must be set before AutoLogin, which passes LanguageSettings.GetLanguage() into
        // its login data.
        LanguageSettings.InitLocalLanguage();
        LoginStatus.AutoLogin();

        View.OpenViewNoStack(ViewIndex.Start);
    }

    // Android 的返回键交给页面栈回退
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            View.BackView();
        }
    }
}
