/*
 * Shows the course list for one category. Refresh sets the title and category from
 * PostDataHelper.KeChengList.fenlei and requests the list, and the reply rebuilds one item per
 * course. The scroll value is stored per category through DBHelper when the view is left, then
 * restored from the saved user row after each load. A parameter-error reply leaves the view and
 * opens the login prompt.
 */
using SimpleSQL;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CourseView : View
{
    private CourseAsset asset;
    public CourseAsset Asset { get { return asset; } }

    [SerializeField]
    private GameObject courseItem;
    [SerializeField]
    private Transform courseItemParent;
    [SerializeField]
    private Scrollbar courseSlider;
    /// <summary>
    /// Category key used both to save and to restore the scroll value; it is set in Refresh.
    /// </summary>
    private int courseFenLei;
    [SerializeField]
    private Button returnBtn;
    [SerializeField]
    private int itemSize;

    [SerializeField]
    private TextExtra[] texts;
    [SerializeField]
    private Text title;

    protected override void Awake()
    {
        base.Awake();
        asset = GetComponent<CourseAsset>();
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
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        title.font = fonts[LanguageSettings.CurrentLanguage];

        // Maps fenlei "1" to "6" onto a title text and a category; any other value keeps the
        // previous title text and category.
        switch (PostDataHelper.KeChengList.fenlei)
        {
            case "1":
                title.text = LanguageSettings.GetText("1108");
                courseFenLei = (int)FenLei.j1;
                break;
            case "2":
                title.text = LanguageSettings.GetText("1109");
                courseFenLei = (int)FenLei.j2;
                break;
            case "3":
                title.text = LanguageSettings.GetText("1110");
                courseFenLei = (int)FenLei.j3;
                break;
            case "4":
                title.text = LanguageSettings.GetText("1111");
                courseFenLei = (int)FenLei.z1;
                break;
            case "5":
                title.text = LanguageSettings.GetText("1112");
                courseFenLei = (int)FenLei.z2;
                break;
            case "6":
                title.text = LanguageSettings.GetText("1113");
                courseFenLei = (int)FenLei.z3;
                break;
            default:
                break;
        }

        // Sends whatever PostDataHelper.KeChengList currently holds; its fenlei was read above, so
        // the title matches the request.
        StartCoroutine(HttpHelper.SendRequest(PostDataHelper.KeChengList, UrlHelper.KeChengList, ResponseCallback));
    }

    protected override void GoBack()
    {
        // Saves the scroll value as text under the current category before closing;
        // ResponseCallback reads it back from user.Status.
        DBHelper.ModifyUserTable(courseFenLei, courseSlider.value.ToString());
        CloseView();
    }

    private void ClickReturnBtn()
    {
        GoBack();
    }

    private void ResponseCallback(string msg)
    {
        // Old items are destroyed first, so each reply replaces the list instead of adding to it.
        for (int i = 0; i < courseItemParent.childCount; i++)
        {
            Destroy(courseItemParent.GetChild(i).gameObject);
        }

        RecKeChengList rec = JsonHelper.ParseMsg<RecKeChengList>(msg);
        if (rec.Message == MsgHelper.Success)
        {
            RectTransform content = courseItemParent.GetComponent<RectTransform>();
            // One row per course: for example, 5 courses with itemSize 200 give content 1000 units
            // tall.
            content.sizeDelta = new Vector2(content.sizeDelta.x, itemSize * rec.Data.Count);

            for (int i = 0; i < rec.Data.Count; i++)
            {
                // Each course carries its word list as a JSON string, which is parsed here before
                // the item is filled.
                List<WordStock> wordStocks = JsonHelper.ParseMsg<List<WordStock>>(rec.Data[i].WordStockJson);
                Instantiate(courseItem, courseItemParent).GetComponent<CourseItem>().Set(rec.Data[i], wordStocks);
            }

            User user = DBHelper.DynamicQuery<User>(courseFenLei);
            if (user != null)
            {
                // Restores the saved value for this category; with no saved row the scrollbar is
                // set to 1.
                courseSlider.value = Convert.ToSingle(user.Status);
            }
            else
            {
                courseSlider.value = 1f;
            }
        }
        else if (rec.Message == MsgHelper.ParaError)
        {
            // GoBack also saves the current scroll value before closing, and then the login prompt
            // opens without the view stack.
            GoBack();
            OpenViewNoStack(ViewIndex.LoginPrompt);
        }
    }
}
