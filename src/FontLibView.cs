/*
 * Lists character entries in a three-column grid with paging and search. Refresh, search and
 * cancel each reset the scroll and paging state, then load a first list that replaces the grid.
 * Reaching scrollbar value 0 in Update then requests pages 2, 3 and so on, adding each to the
 * grid. isRefresh blocks a new page request until one second after the last one. isStopRefresh
 * halts paging after an empty page until RestartRefresh gets a value above zero, and isSearch
 * turns paging off while search results are shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FontLibView : View
{
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private CharacterItem characterItem;
    [SerializeField]
    private Transform characterItemParent;
    [SerializeField]
    private Button searchBtn;
    [SerializeField]
    private Button cancelBtn;
    [SerializeField]
    private InputField searchCondition;
    [SerializeField]
    private int itemSize;
    [SerializeField]
    private GameObject noDataImage;
    [SerializeField]
    private Scrollbar scrollbar;
    [SerializeField]
    private GameObject curPrompt;
    /// <summary>Prompts shown so far; only the latest one's timer hides curPrompt.</summary>
    private int promptCount = 0;
    [SerializeField]
    private Text promptText;

    /// <summary>
    /// Page number the next scroll-end request asks for; it is reset to 2 whenever a first list is
    /// loaded.
    /// </summary>
    private int pageIndex = 2;
    private bool isStopRefresh = false;
    /// <summary>
    /// Cleared while a page request is in flight and for one second after it, so reaching the end
    /// once sends only one request.
    /// </summary>
    private bool isRefresh = true;
    /// <summary>
    /// Set while a search result is shown, so no page is asked for or added to it.
    /// </summary>
    private bool isSearch = false;

    [SerializeField]
    private TextExtra[] texts;

    protected override void Awake()
    {
        base.Awake();
        returnBtn.onClick.AddListener(ClickReturnBtn);
        searchBtn.onClick.AddListener(ClickSearchBtn);
        cancelBtn.onClick.AddListener(ClickCancelBtn);
    }

    protected override void Open(bool isRefresh = true)
    {
        gameObject.SetActive(true);
        // This parameter is not the isRefresh field; passing false reopens the view with its
        // current list and paging state.
        if (isRefresh)
        {
            Refresh();
        }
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

        noDataImage.SetActive(false);
        searchCondition.text = string.Empty;
        scrollbar.value = 1f;
        isRefresh = true;
        isSearch = false;
        pageIndex = 2;
        // Unlike cancel, this sends the ZiKuList request as it stands, without regenerating it.
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuList, UrlHelper.ZiKuList, ResponseCallback));
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    private void ClickSearchBtn()
    {
        noDataImage.SetActive(false);
        scrollbar.value = 1f;
        // Paging is off for search results, and CanRefresh also keeps it off while isSearch is
        // set.
        isRefresh = false;
        isSearch = true;
        pageIndex = 2;
        PostDataHelper.GenerateZiKuList(searchCondition.text);
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuList, UrlHelper.ZiKuList, ResponseCallback));
    }

    private void ClickCancelBtn()
    {
        searchCondition.text = string.Empty;
        noDataImage.SetActive(false);
        scrollbar.value = 1f;
        isRefresh = true;
        isSearch = false;
        pageIndex = 2;
        PostDataHelper.GenerateZiKuList("");
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuList, UrlHelper.ZiKuList, ResponseCallback));
    }

    private void ResponseCallback(string msg)
    {
        // Destroy takes effect at the end of the frame, so the height below uses rec.Data.Count
        // instead of childCount.
        for (int i = 0; i < characterItemParent.childCount; i++)
        {
            Destroy(characterItemParent.GetChild(i).gameObject);
        }

        RecZiKuList rec = JsonHelper.ParseMsg<RecZiKuList>(msg);
        if (rec.Message == MsgHelper.Success)
        {
            if (rec.Data.Count > 0)
            {
                noDataImage.SetActive(false);

                RectTransform content = characterItemParent.GetComponent<RectTransform>();
                // Three items per row: 7 entries give CeilToInt(7/3f) = 3 rows, so the content is
                // 3 × itemSize tall.
                content.sizeDelta = new Vector2(content.sizeDelta.x, itemSize * Mathf.CeilToInt(rec.Data.Count / 3f));

                for (int i = 0; i < rec.Data.Count; i++)
                {
                    Instantiate(characterItem, characterItemParent).GetComponent<CharacterItem>().Set(rec.Data[i]);
                }
            }
            else
            {
                // A successful reply with no entries shows the empty image; a failed reply leaves
                // the grid empty with no image.
                noDataImage.SetActive(true);
            }
        }
    }

    private void Update()
    {
        // Paging fires at scrollbar value 0, while the reset value used elsewhere is 1.
        if (scrollbar.value == 0 && isRefresh && isStopRefresh == false)
        {
            isRefresh = false;
            // Pages are always requested with an empty search text, whatever the search box holds.
            PostDataHelper.GenerateZiKuList(pageIndex, "");
            StartCoroutine(HttpHelper.SendRequest(PostDataHelper.ZiKuList, UrlHelper.ZiKuList, RefreshCallback));

            StartCoroutine(ShowPrompt("2518"));
        }
    }

    /// <summary>
    /// Clears the stop set by an empty page as soon as it gets a value above zero; zero itself
    /// keeps paging stopped.
    /// </summary>
    public void RestartRefresh(float value)
    {
        if (value > 0 && isStopRefresh == true)
        {
            isStopRefresh = false;
        }
    }

    private void RefreshCallback(string msg)
    {
        RecZiKuList rec = JsonHelper.ParseMsg<RecZiKuList>(msg);
        // Pages that arrive while a search result is shown are dropped, and isRefresh then stays
        // false until a refresh or cancel.
        if (rec.Message == MsgHelper.Success && !isSearch)
        {
            if (rec.Data.Count > 0)
            {
                for (int i = 0; i < rec.Data.Count; i++)
                {
                    Instantiate(characterItem, characterItemParent).GetComponent<CharacterItem>().Set(rec.Data[i]);
                }
                RectTransform content = characterItemParent.GetComponent<RectTransform>();
                // Height is recomputed from all children after adding: 9 existing items plus 3 new
                // ones give 4 rows.
                content.sizeDelta = new Vector2(content.sizeDelta.x, itemSize * Mathf.CeilToInt(characterItemParent.childCount / 3f));
                // Advanced only when a page had entries, so an empty page is asked for again once
                // paging resumes.
                pageIndex++;
                StartCoroutine(CanRefresh());
            }
            else
            {
                isStopRefresh = true;
                StartCoroutine(CanRefresh());
                StartCoroutine(ShowPrompt("2519"));
            }
        }
    }

    /// <summary>
    /// Turns paging back on after one second, unless a search result is shown.
    /// </summary>
    private IEnumerator CanRefresh()
    {
        yield return new WaitForSeconds(1f);
        isRefresh = !isSearch;
    }

    private IEnumerator ShowPrompt(string textId)
    {
        // A newer prompt raises promptCount, so an older prompt's half-second timer leaves the
        // panel showing.
        int promptId = ++promptCount;
        curPrompt.SetActive(true);
        promptText.font = fonts[LanguageSettings.CurrentLanguage];
        promptText.text = LanguageSettings.GetText(textId);
        yield return new WaitForSeconds(0.5f);
        if (promptId == promptCount) curPrompt.SetActive(false);
    }
}
