using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameRoot : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        LanguageSettings.InitLocalLanguage();
        LoginStatus.AutoLogin();

        View.OpenViewNoStack(ViewIndex.Start);
    }
}
