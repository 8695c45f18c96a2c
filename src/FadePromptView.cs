/*
 * Shows PromptHelper.Msg in front of its sibling views and hides itself 1.5 seconds after the
 * latest refresh.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadePromptView : View
{
    [SerializeField]
    private Text prompt;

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
        prompt.font = fonts[LanguageSettings.CurrentLanguage];
        transform.SetAsLastSibling();
        prompt.text = PromptHelper.Msg;
        // Cancels an earlier countdown, so a new message gets its full 1.5 seconds.
        StopAllCoroutines();
        StartCoroutine(DelayClose());
    }

    private IEnumerator DelayClose()
    {
        yield return new WaitForSeconds(1.5f);
        Close();
    }
}
