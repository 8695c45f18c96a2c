/*
 * Gives a UI button a press feedback: each click scales it up and back down with DOTween. It also
 * plays the shared click clip from AudioManager when UserHelper.VolumnStatus is on.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ButtonItem : MonoBehaviour
{
    #region Attributes

    [SerializeField] private Vector3 scaleValue = new Vector3(1.1f, 1.1f, 1.1f);

    [SerializeField] private float scaleDuration = .15f;

    [SerializeField] private Ease scaleEase = Ease.InSine;

    private Button thisBtn;

    [SerializeField] private Vector3 originScale = Vector3.one;

    #endregion

    void Awake()
    {
        thisBtn = GetComponent<Button>();

        thisBtn.onClick.AddListener(PlayBtnAnimation); 
    }

    private void PlayBtnAnimation()
    {
        // OnComplete chains Back, so the button grows to scaleValue and then returns to
        // originScale, each step taking scaleDuration.
        transform.DOScale(scaleValue, scaleDuration).SetEase(scaleEase).OnComplete(Back);

        if (UserHelper.VolumnStatus)
        {
            // The clip plays at the button's position, with UserHelper.VolumnValue as its volume.
            AudioSource.PlayClipAtPoint(AudioManager.Instance.clickBtn, this.transform.position, UserHelper.VolumnValue);
        }
    }

    private void Back()
    {
        transform.DOScale(originScale, scaleDuration).SetEase(scaleEase);
    }

}
