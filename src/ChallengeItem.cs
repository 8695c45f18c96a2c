/*
 * Shows one challenge entry with localized labels and the course name for the current language.
 * When the user is logged in, a click requests the GetPumpkin check for this challenge's id. A
 * positive reply prepares MiniGame data and opens the mini game. A negative reply shows
 * ChallengePrompt. Without a user id, the click opens Login instead.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ChallengeItem : MonoBehaviour
{
    #region Attributes

    [SerializeField]
    private Text challengeName;

    [SerializeField]
    private Button challengeBtn;

    private string challengeId;

    [SerializeField]
    private TextExtra[] texts;

    [SerializeField]
    private Font[] fonts;

    #endregion

    void Awake()
    {
        challengeBtn.onClick.AddListener(ClickChallengeBtn);
    }

    public void Set(CourseData data)
    {
        // fonts and each TextExtra.fontSize are indexed by CurrentLanguage, so each array needs an
        // entry for every language value.
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];

            // Each label's GameObject name serves as its text id in LanguageSettings.
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);

            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        // English uses the same MingCheng as simplified Chinese. Any other language value leaves
        // the previous name showing.
        switch (LanguageSettings.CurrentLanguage)
        {
            case Language.CHINESE_SIMPLIFIED:
                challengeName.text = data.MingCheng;
                break;
            case Language.ENGLISH:
                challengeName.text = data.MingCheng;
                break;
            case Language.CHINESE_TRADITIONAL:
                challengeName.text = data.FMingCheng;
                break;
        }
        
        challengeId = data.Id;
    }

    private void ClickChallengeBtn()
    {
        if (UserHelper.UserID != string.Empty)
        {
            // GenerateGetPumpkin must run first because it fills PostDataHelper.GetPumpkin, which
            // the request then sends.
            PostDataHelper.GenerateGetPumpkin(challengeId);
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.GetPumpkin, UrlHelper.GetPumpkin, ResponseCallback));
        }
        else
        {
            View.OpenViewInStack(ViewIndex.Login);
        }
    }


    private void ResponseCallback(string msg)
    {
        RecGetPumpkin data = JsonHelper.ParseMsg<RecGetPumpkin>(msg);

        // Flag decides between entering the mini game and showing the prompt. On success, the
        // challenge id and user id go into the MiniGame data before the view opens.
        if (data.Flag)
        {
            PostDataHelper.GenerateMiniGame(challengeId, UserHelper.UserID, LanguageSettings.GetLanguage());

            View.OpenViewInStack(ViewIndex.MiniGame);
        }
        else
        {
            View.OpenViewNoStack(ViewIndex.ChallengePrompt);
        }
    }


}
