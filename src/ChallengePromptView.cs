/*
 * Shows a localized challenge prompt that closes itself three seconds after it was last refreshed,
 * so reopening it while it is visible restarts the countdown.
 */
using System.Collections;
using UnityEngine;

public class ChallengePromptView : View
{
    [SerializeField]
    private TextExtra[] texts;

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
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text.font = fonts[LanguageSettings.CurrentLanguage];
            texts[i].text.text = LanguageSettings.GetText(texts[i].text.name);
            texts[i].text.fontSize = texts[i].fontSize[LanguageSettings.CurrentLanguage];
        }

        // Every Refresh starts the timer again.
        StopAllCoroutines();
        StartCoroutine(ClosePrompt());
    }

    protected override void GoBack()
    {
        CloseView();
    }

    /// <summary>
    /// Runs once per Refresh, and StopAllCoroutines there cancels any earlier countdown, so only
    /// the latest one closes the view.
    /// </summary>
    private IEnumerator ClosePrompt()
    {
        yield return new WaitForSeconds(3f);
        CloseViewNoStack(ViewIndex.ChallengePrompt);
    }
}
