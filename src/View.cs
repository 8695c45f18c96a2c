/*
 * Base class for every page. Each page registers itself by viewIndex in a shared dictionary when
 * it wakes, and it starts closed. Static methods then open and close pages by index, either
 * directly or through a last-in-first-out stack in which the top page is the open one. Subclasses
 * supply Open, Close, Refresh and GoBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class View : MonoBehaviour
{
    #region 字典
    static Dictionary<ViewIndex, View> viewDic = new Dictionary<ViewIndex, View>();
    public static Dictionary<ViewIndex, View> ViewDic { get { return viewDic; } }
    #endregion

    #region 栈 
    /// <summary>页面栈：后进先出，适用于视图层级覆盖的页面打开关闭</summary>
    static Stack<View> viewStack = new Stack<View>();
    #endregion

    #region 委托
    /// <summary>
    /// Invoked when CloseView pops the last page off the stack.
    /// </summary>
    public static Action refreshAction = null;
    #endregion

    #region 组建声明
    [SerializeField] protected ViewIndex viewIndex;
    /// <summary>
    /// The subclasses' Refresh indexes this array by the current language.
    /// </summary>
    [SerializeField] protected Font[] fonts;
    #endregion

    #region 继承方法
    protected virtual void Awake()
    {
        // A page loaded again with its scene takes the place of the old one under its viewIndex.
        viewDic[viewIndex] = this;

        Close();
    }
    #endregion

    #region 自定义方法
    #region 打开页面
    /// <summary>栈打开相关界面</summary>
    /// <param name="index"></param>
    public static void OpenViewInStack(ViewIndex index)
    {
        if (viewStack.Count > 0)
        {
            // Opening the page already on top only refreshes it; any other page closes the top one
            // and is pushed above it. From [Home, Setting], opening Service closes Setting and
            // leaves [Home, Setting, Service]. A page that is already lower in the stack is pushed
            // again, not moved.
            if (viewStack.Peek().viewIndex != index)
            {
                viewStack.Peek().Close();

                // viewDic[index] throws KeyNotFoundException when no page with that index has
                // woken.
                viewStack.Push(viewDic[index]);
            }

            viewStack.Peek().Open(true);
        }
        else
        {
            viewStack.Push(viewDic[index]);

            viewStack.Peek().Open(true);
        }
    }

    /// <summary>不用栈打开相关界面</summary>
    /// <param name="index"></param>
    public static void OpenViewNoStack(ViewIndex index)
    {
        viewDic[index].Open(true);
    }
    #endregion

    #region 关闭页面
    /// <summary>栈关闭界面</summary>
    public static void CloseView()
    {
        if (viewStack.Count > 0)
        {
            viewStack.Peek().Close();
            viewStack.Pop();

            if (viewStack.Count > 0)
            {
                viewStack.Peek().Open(false);
            }
            else
            {
                if (refreshAction != null)
                {
                    refreshAction();
                }
            }
        }
    }

    /// <summary>不用栈关闭界面</summary>
    /// <param name="index"></param>
    public static void CloseViewNoStack(ViewIndex index)
    {
        viewDic[index].Close();
    }

    /// <summary>不用栈关闭所有界面</summary>
    public static void CloseAllView()
    {
        while (viewStack.Count > 0)
        {
            // Each page is closed directly, so neither the page beneath nor refreshAction is
            // reached, unlike in CloseAllViewInStack.
            viewStack.Pop().Close();
        }
    }


    /// <summary>栈关闭所有界面</summary>
    public static void CloseAllViewInStack()
    {
        while (viewStack.Count > 0)
        {
            CloseView();
        }
    }
    #endregion

    /// <summary>回退界面</summary>
    public static void BackView()
    {
        if (viewStack.Count > 0)
        {
            viewStack.Peek().GoBack();
        }
    }

    protected virtual void Open(bool isRefresh = true)
    {

    }

    protected virtual void Close()
    {

    }

    protected virtual void GoBack()
    {

    }

    protected virtual void Refresh()
    {

    }
    #endregion
}
