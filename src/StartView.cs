/*
 * Keeps a start screen up for a fixed 8.5 seconds after it opens. It then hides the screen, opens
 * the Home page outside the view stack and starts the background audio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartView : View
{
    #region 继承方法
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
        StartCoroutine(ShowStart());
    }

    private IEnumerator ShowStart()
    {
        yield return new WaitForSeconds(8.5f);

        Close();

        // Home is opened without the stack, so CloseView never closes or reopens it.
        OpenViewNoStack(ViewIndex.Home);

        AudioManager.Instance.InitAudioSetting();
        AudioManager.Instance.PlayBg();
    }
    #endregion
}
