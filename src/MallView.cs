/*
 * Shows the mall as a web page: each Refresh builds the mall post data from the current UserID and
 * language and hands it to WebControl, with GoBack as the callback that closes the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class MallView : View
{
    [SerializeField]
    private WebControl webControl;

    protected override void Awake()
    {
        base.Awake();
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
        PostDataHelper.GenerateMall(UserHelper.UserID, LanguageSettings.GetLanguage());
        webControl.ShowWeb(PostDataHelper.Mall, GoBack, true);
    }

    protected override void GoBack()
    {
        View.CloseView();
    }
}
