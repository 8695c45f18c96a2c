/*
 * Sits above sibling UI while shown. Its Awake skips base.Awake, so it is not closed on load, and
 * Dictionary.Add throws if its viewIndex is already registered.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitView : View
{
    #region 继承方法
    protected override void Awake()
    {
        ViewDic.Add(viewIndex, this);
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
        transform.SetAsLastSibling();
    }
    #endregion
}
