/*
 * Shows the detail page of one character entry. Refresh resets the scroll and the video, pauses
 * background music and requests the entry. The reply fills the character, paraphrase, words,
 * synonyms, play count and video for the current language. The character's font size shrinks as
 * more dash-separated parts are shown, and the scroll content grows with the paraphrase once
 * layout has run. When an entry has a video, a play-count request is also sent, and leaving
 * through the return button closes the video and resumes the music.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FontDetailView : View
{
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private Button shareBtn;

    [SerializeField]
    private Text hanzi;
    [SerializeField]
    private Text paraphrase;
    [SerializeField]
    private Text words;
    [SerializeField]
    private Text Synonym;
    [SerializeField]
    private VedioControl vedioControl;
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private Scrollbar scrollBar;

    [SerializeField]
    private TextExtra[] texts;
    /// <summary>
    /// Filled only when the entry reply succeeds, unlike the texts array, which is set in Refresh.
    /// </summary>
    [SerializeField]
    private TextExtra playTimes;

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
        shareBtn.onClick.AddListener(ClickShareBtn);
    }

    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);

        Refresh();
    }

    protected override void Close()
    {
        gameObject.SetActive(false);
    }

    protected override void GoBack()
    {
        CloseView();
    }

    protected override void Refresh()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        // Each opening starts with the scrollbar at 1 and the video reset before the new data
        // arrives.
        scrollBar.value = 1f;
        vedioControl.RefreshVedio();
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuInfo, UrlHelper.ZiKuInfo, ResponseCallback));
        // Paused on every refresh; the return button plays it again.
        AudioManager.Instance.PauseBg();
    }

    private void ClickReturnBtn()
    {
        GoBack();
        // Called after GoBack, so the video is stopped as well as the view closed.
        vedioControl.ExternalClose();
        AudioManager.Instance.PlayBg();
    }

    private void ClickShareBtn()
    {
        OpenViewNoStack(ViewIndex.WXShare);
    }

    private void ResponseCallback(string msg)
    {
        RecZiKuInfo recZiKuInfo = JsonHelper.ParseMsg<RecZiKuInfo>(msg);
        if (recZiKuInfo.Message == MsgHelper.Success)
        {
            playTimes.text.font = fonts[LanguageSettings.CurrentLanguage];
            // The localized text is a format string, and the play count fills its {0} placeholder.
            playTimes.text.text = string.Format(LanguageSettings.GetText(playTimes.text.name), recZiKuInfo.Data.BoFangShuLiang);
            playTimes.text.fontSize = playTimes.fontSize[LanguageSettings.CurrentLanguage];

            // count becomes the number of '-'-separated parts of the character text, and video
            // stays empty unless the entry has one.
            int count = 1;
            string video = string.Empty;

            // Simplified Chinese reads the simplified character and video fields; the traditional
            // and English cases read the traditional ones.
            switch (LanguageSettings.CurrentLanguage)
            {
                case Language.CHINESE_SIMPLIFIED:
                    {
                        hanzi.text = recZiKuInfo.Data.JianTiZi;
                        // For example, "a-b" splits into 2 parts and gives font size 90, while
                        // text with no dash gives 1 part and size 150.
                        count = recZiKuInfo.Data.JianTiZi.Split('-').Length;
                        hanzi.fontSize = CalculateFontSize(count);

                        paraphrase.font = fonts[LanguageSettings.CurrentLanguage];
                        paraphrase.text = JsonHelper.Unicode2String(recZiKuInfo.Data.JParaphrase);
                        // Started after the paraphrase text is set, so the size it reads belongs
                        // to the new text.
                        StartCoroutine(CalculateContentSize());

                        words.font = fonts[LanguageSettings.CurrentLanguage];
                        if (string.IsNullOrEmpty(recZiKuInfo.Data.JianTiCiYu))
                        {
                            words.text = string.Empty;
                        }
                        else
                        {
                            // Full-width commas in the word list become spaces, and a null or
                            // empty list clears the field.
                            words.text = recZiKuInfo.Data.JianTiCiYu.Replace('，',' ');
                        }

                        Synonym.font = fonts[LanguageSettings.CurrentLanguage];
                        if (string.IsNullOrEmpty(recZiKuInfo.Data.JianTiJinYiCi))
                        {
                            Synonym.text = string.Empty;
                        }
                        else
                        {
                            Synonym.text = recZiKuInfo.Data.JianTiJinYiCi.Replace('，', ' ');
                        }

                        if (!string.IsNullOrEmpty(recZiKuInfo.Data.JianTiShiPin))
                        {
                            // The server base URL is put in front of the entry's video path.
                            video = UrlHelper.Server + recZiKuInfo.Data.JianTiShiPin;

                            // The play-count request is sent only when there is a video to load,
                            // and its reply is not handled here.
                            PostDataHelper.GenerateZiKuBoFangLiang(recZiKuInfo.Data.Id);
                            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuBoFangLiang));
                        }
                        // An empty string is passed when the entry has no video.
                        vedioControl.LoadVedio(video);
                        break;
                    }
                case Language.CHINESE_TRADITIONAL:
                    {
                        hanzi.text = recZiKuInfo.Data.FanTiZi;
                        count = recZiKuInfo.Data.FanTiZi.Split('-').Length;
                        hanzi.fontSize = CalculateFontSize(count);

                        paraphrase.font = fonts[LanguageSettings.CurrentLanguage];
                        paraphrase.text = JsonHelper.Unicode2String(recZiKuInfo.Data.JParaphrase);
                        StartCoroutine(CalculateContentSize());

                        words.font = fonts[LanguageSettings.CurrentLanguage];
                        if (string.IsNullOrEmpty(recZiKuInfo.Data.JianTiCiYu))
                        {
                            words.text = string.Empty;
                        }
                        else
                        {
                            words.text = recZiKuInfo.Data.JianTiCiYu.Replace('，', ' ');
                        }

                        Synonym.font = fonts[LanguageSettings.CurrentLanguage];
                        if (string.IsNullOrEmpty(recZiKuInfo.Data.JianTiJinYiCi))
                        {
                            Synonym.text = string.Empty;
                        }
                        else
                        {
                            Synonym.text = recZiKuInfo.Data.JianTiJinYiCi.Replace('，', ' ');
                        }

                        if (!string.IsNullOrEmpty(recZiKuInfo.Data.FanTiShiPin))
                        {
                            video = UrlHelper.Server + recZiKuInfo.Data.FanTiShiPin;

                            PostDataHelper.GenerateZiKuBoFangLiang(recZiKuInfo.Data.Id);
                            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuBoFangLiang));
                        }
                        vedioControl.LoadVedio(video);
                        break;
                    }
                case Language.ENGLISH:
                    {
                        hanzi.text = recZiKuInfo.Data.FanTiZi;
                        count = recZiKuInfo.Data.FanTiZi.Split('-').Length;
                        hanzi.fontSize = CalculateFontSize(count);

                        paraphrase.font = fonts[LanguageSettings.CurrentLanguage];
                        paraphrase.text = JsonHelper.Unicode2String(recZiKuInfo.Data.JParaphrase);
                        StartCoroutine(CalculateContentSize());

                        words.font = fonts[LanguageSettings.CurrentLanguage];
                        if (string.IsNullOrEmpty(recZiKuInfo.Data.JianTiCiYu))
                        {
                            words.text = string.Empty;
                        }
                        else
                        {
                            words.text = recZiKuInfo.Data.JianTiCiYu.Replace('，', ' ');
                        }

                        Synonym.font = fonts[LanguageSettings.CurrentLanguage];
                        if (string.IsNullOrEmpty(recZiKuInfo.Data.JianTiJinYiCi))
                        {
                            Synonym.text = string.Empty;
                        }
                        else
                        {
                            Synonym.text = recZiKuInfo.Data.JianTiJinYiCi.Replace('，', ' ');
                        }

                        if (!string.IsNullOrEmpty(recZiKuInfo.Data.FanTiShiPin))
                        {
                            video = UrlHelper.Server + recZiKuInfo.Data.FanTiShiPin;

                            PostDataHelper.GenerateZiKuBoFangLiang(recZiKuInfo.Data.Id);
                            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuBoFangLiang));
                        }
                        vedioControl.LoadVedio(video);
                        break;
                    }
                // Any other language leaves the character, texts and video as they were.
                default:
                    break;
            }
        }
    }

    private IEnumerator CalculateContentSize()
    {
        // Waiting for the end of the frame lets the paraphrase RectTransform take its size for the
        // new text before it is read.
        yield return new WaitForEndOfFrame();
        // Fixed 1730 units plus the paraphrase height: a paraphrase 400 units tall gives content
        // 2130 units tall.
        content.sizeDelta = new Vector2(content.sizeDelta.x, 1730 + paraphrase.GetComponent<RectTransform>().sizeDelta.y);
    }

    private int CalculateFontSize(int count)
    {
        // Maps part count to size: 1 gives 150, 2 gives 90, and 3 or more give 60; the starting 90
        // is always overwritten by the switch.
        int fontsize = 90;
        switch (count)
        {
            case 1:
                fontsize = 150;
                break;
            case 2:
                fontsize = 90;
                break;
            case 3:
                fontsize = 60;
                break;
            default:
                fontsize = 60;
                break;
        }
        return fontsize;
    }
}
