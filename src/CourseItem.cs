/*
 * Fills one course card: localized labels, the course name, and up to words.Length word slots
 * taken from the course's WordStock list. Words flow into the first row until their running part
 * count passes 7. From then on, each slot is moved under secondRowParent. ClickWord opens the
 * Vedio view for the chosen word. The challenge button only shows a prompt, and the share button
 * logs the course id.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CourseItem : MonoBehaviour
{
    #region Attributes
    [SerializeField]
    private Text courseName;

    [SerializeField]
    private Text[] words;

    private List<WordStock> courseWordStocks;

    [SerializeField]
    private Button challengeBtn;

    [SerializeField]
    private Button shareBtn;

    private string courseId;

    [SerializeField]
    private Transform secondRowParent;

    [SerializeField]
    private TextExtra[] texts;

    [SerializeField]
    private Font[] fonts;

    #endregion

    void Awake()
    {
        challengeBtn.onClick.AddListener(ClickChallengeBtn);
        shareBtn.onClick.AddListener(ClickShareBtn);
    }

    /// <summary>
    /// i is an index into the list passed to Set. It must be below that list's count, or the
    /// indexer throws.
    /// </summary>
    public void ClickWord(int i)
    {
        PostDataHelper.GenerateZiKuInfo(courseWordStocks[i].Id);
        View.OpenViewInStack(ViewIndex.Vedio);
    }

    private void ClickChallengeBtn()
    {
        // Text id "1106" is shown through the FadePrompt view, with PromptHelper.Msg carrying the
        // message.
        PromptHelper.Msg = LanguageSettings.GetText("1106");
        View.OpenViewNoStack(ViewIndex.FadePrompt);
    }

    private void ClickShareBtn()
    {
        Debug.Log(courseId);
    }

    public void Set(CourseData data, List<WordStock> wordStocks)
    {
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];

            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);

            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        courseName.font = fonts[LanguageSettings.CurrentLanguage];

        courseId = data.Id;

        courseWordStocks = wordStocks;

        string name = string.Empty;

        // Only simplified Chinese shows JianTiZi. English and traditional Chinese both show
        // FanTiZi.
        bool isJiantiSelect = false;

        switch (LanguageSettings.CurrentLanguage)
        {
            case Language.CHINESE_SIMPLIFIED:
                name = data.MingCheng;
                isJiantiSelect = true;
                break;
            case Language.ENGLISH:
                name = data.MingCheng;
                isJiantiSelect = false;
                break;
            case Language.CHINESE_TRADITIONAL:
                name = data.MingCheng;
                isJiantiSelect = false;
                break;
        }

        courseName.text = name;

        int wordCount = 0;

        for (int i = 0; i < words.Length; i++)
        {
            // Slots beyond the number of words are hidden rather than destroyed.
            if (i < wordStocks.Count)
            {
                words[i].gameObject.SetActive(true);

                string wordText = isJiantiSelect ? wordStocks[i].JianTiZi : wordStocks[i].FanTiZi;

                // A missing word is replaced by one placeholder character drawn fully transparent,
                // so the slot stays visible but empty.
                if (wordText == null)
                {
                    wordText = "占";
                    words[i].color = new Color(1f, 1f, 1f, 0f);
                }

                // Newlines, spaces, tabs and carriage returns are stripped before counting, so
                // stray whitespace does not change the part count.
                wordText = wordText.Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r","");
                
                int length = wordText.Split('-').Length;

                wordCount += length;

                // wordCount is cumulative over all earlier words. For example, words of 3, 3 and 2
                // parts give totals 3, 6 and 8. The third word and every word after it are
                // reparented to the second row.
                if (wordCount > 7)
                {
                    words[i].transform.SetParent(secondRowParent);
                }
                
                words[i].text = wordText;

                // The first child is hidden on the last word only and shown on every other word.
                if (i == wordStocks.Count - 1)
                {
                    words[i].transform.GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    words[i].transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            else
            {
                words[i].gameObject.SetActive(false);
            }
        }
    }

    private void ResponseCallback(string msg)
    {
        RecGetPumpkin data = JsonHelper.ParseMsg<RecGetPumpkin>(msg);

        if (data.Flag)
        {
            PostDataHelper.GenerateMiniGame(courseId, UserHelper.UserID, LanguageSettings.GetLanguage());

            View.OpenViewInStack(ViewIndex.MiniGame);
        }
        else
        {
            View.OpenViewNoStack(ViewIndex.ChallengePrompt);
        }
    }
}
