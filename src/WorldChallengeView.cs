/*
 * Lists items in one of six categories. Each toggle, when turned on, hides the empty prompt,
 * builds the list request for its category number "1" to "6", sends it and sets the title from its
 * text key. ResponseCallback then replaces the children of challengeItemParent with one
 * ChallengeItem per returned record and sizes the parent to fit. Refresh restyles the labels and
 * selects the first category.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldChallengeView : View
{
    #region 组件声明
    [SerializeField] Toggle toggle01;
    [SerializeField] Toggle toggle02;
    [SerializeField] Toggle toggle03;
    [SerializeField] Toggle toggle04;
    [SerializeField] Toggle toggle05;
    [SerializeField] Toggle toggle06;
    [SerializeField] Transform challengeItemParent;
    [SerializeField] GameObject challengeItem;
    /// <summary>
    /// Height of one item; the list parent is resized to itemSize times the item count.
    /// </summary>
    [SerializeField] int itemSize;
    [SerializeField] Button returnBtn;
    [SerializeField] Text title;
    [SerializeField] GameObject prompt;
    [SerializeField] TextExtra[] texts;
    #endregion

    #region 继承方法
    protected override void Awake()
    {
        base.Awake();

        toggle01.onValueChanged.AddListener(ClickToggle01);
        toggle02.onValueChanged.AddListener(ClickToggle02);
        toggle03.onValueChanged.AddListener(ClickToggle03);
        toggle04.onValueChanged.AddListener(ClickToggle04);
        toggle05.onValueChanged.AddListener(ClickToggle05);
        toggle06.onValueChanged.AddListener(ClickToggle06);

        returnBtn.onClick.AddListener(ClickReturnBtn);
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

    protected override void Refresh()
    {
        #region 加载文本
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }
        #endregion

        #region 加载文本
        title.font = fonts[LanguageSettings.CurrentLanguage];

        prompt.GetComponent<Text>().font = fonts[LanguageSettings.CurrentLanguage];
        #endregion

        // Setting isOn raises onValueChanged only when the value changes. When toggle01 is already
        // on, no request is sent here and the list from the last response stays.
        toggle01.isOn = true;
        // The title is set here as well because the toggle handler may not run.
        title.text = LanguageSettings.GetText("1108");
        prompt.SetActive(false);
    }

    protected override void GoBack()
    {
        CloseView();
    }
    #endregion

    #region 自定义方法
    /// <summary>
    /// Acts only when the toggle turns on; the call that reports a toggle turning off does nothing.
    /// </summary>
    private void ClickToggle01(bool isOn)
    {
        if (isOn)
        {
            prompt.SetActive(false);
            PostDataHelper.GenerateKeChengList("1");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
            title.text = LanguageSettings.GetText("1108");
        }
    }

    private void ClickToggle02(bool isOn)
    {
        if (isOn)
        {
            prompt.SetActive(false);
            PostDataHelper.GenerateKeChengList("2");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
            title.text = LanguageSettings.GetText("1109");
        }
    }

    private void ClickToggle03(bool isOn)
    {
        if (isOn)
        {
            prompt.SetActive(false);
            PostDataHelper.GenerateKeChengList("3");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
            title.text = LanguageSettings.GetText("1110");
        }
    }

    private void ClickToggle04(bool isOn)
    {
        if (isOn)
        {
            prompt.SetActive(false);
            PostDataHelper.GenerateKeChengList("4");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
            title.text = LanguageSettings.GetText("1111");
        }
    }

    private void ClickToggle05(bool isOn)
    {
        if (isOn)
        {
                    prompt.SetActive(false);
            PostDataHelper.GenerateKeChengList("5");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
            title.text = LanguageSettings.GetText("1112");
        }
    }

    private void ClickToggle06(bool isOn)
    {
        if (isOn)
        {
            prompt.SetActive(false);
            PostDataHelper.GenerateKeChengList("6");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
            title.text = LanguageSettings.GetText("1113");
        }
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    private void ResponseCallback(string msg)
    {
        // Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
        // runs. Old items are removed even when the reply is not a success.
        for (int i = 0; i < challengeItemParent.childCount; i++)
        {
            Destroy(challengeItemParent.GetChild(i).gameObject);
        }

        RecKeChengList rec = JsonHelper.ParseMsg<RecKeChengList>(msg);

        if (rec.Message == MsgHelper.Success)
        {
            RectTransform rect = challengeItemParent.GetComponent<RectTransform>();
            // With itemSize 200 and 5 records, the height becomes 1000, and an empty list gives a
            // height of 0.
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, itemSize * rec.Data.Count);

            for (int i = 0; i < rec.Data.Count; i++)
            {
                // Each copy of the challengeItem template is filled from one record through
                // ChallengeItem.Set.
                Instantiate(challengeItem, challengeItemParent).GetComponent<ChallengeItem>().Set(rec.Data[i]);
            }

            // Only an empty successful reply shows the prompt; a failed reply leaves it hidden.
            if (rec.Data.Count == 0)
            {
                prompt.SetActive(true);
            }
        }
    }
    #endregion
}
