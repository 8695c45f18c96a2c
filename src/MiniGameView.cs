/*
 * Hosts the mini game as a web page through WebControl and silences background music while it is
 * open. Refresh shows the page and pauses the music; GoBack closes the view and plays the music
 * again, so closing through Close alone leaves it paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGameView : View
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
        webControl.ShowWeb(PostDataHelper.MiniGame, GoBack, false);
        AudioManager.Instance.PauseBg();
    }

    protected override void GoBack()
    {
        View.CloseView();
        AudioManager.Instance.PlayBg();
    }
}
