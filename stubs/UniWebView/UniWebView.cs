// Stand-in for UniWebView (UniWebView plug-in, native web view): remembers the pages asked for and shown; shows nothing. A test closes it with RequestClose.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewTransitionEdge
{
    None,
    Top,
    Left,
    Bottom,
    Right
}

public class UniWebView : MonoBehaviour
{
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

    /// <summary>Every URL shown so far, oldest first.</summary>
    public static readonly List<string> ShownUrls = new List<string>();

    /// <summary>The web view shown last (null before any).</summary>
    public static UniWebView LastShown { get; private set; }

    public static string LastShownUrl
    {
        get { return ShownUrls.Count == 0 ? null : ShownUrls[ShownUrls.Count - 1]; }
    }

    public bool toolBarShow;
    public float alpha = 1f;
    public string url;

    /// <summary>The URL last loaded with Load.</summary>
    public string LoadedUrl { get; private set; }

    public bool IsShowing { get; private set; }

    /// <summary>Asked when the user closes the page; returning true lets it close.</summary>
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;

    public void Load()
    {
        LoadedUrl = url;
    }

    /// <summary>Shows the loaded page at once; the callback, if any, runs right away.</summary>
    public void Show(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        IsShowing = true;
        LastShown = this;
        ShownUrls.Add(LoadedUrl ?? url);
        if (finishAction != null)
        {
            finishAction();
        }
    }

    /// <summary>
    /// What the close button does: asks the OnWebViewShouldClose handlers (none means yes) and
    /// hides the page if allowed. Returns whether it closed.
    /// </summary>
    public bool RequestClose()
    {
        bool close = true;
        WebViewShouldCloseDelegate handlers = OnWebViewShouldClose;
        if (handlers != null)
        {
            close = handlers(this);
        }
        if (close)
        {
            IsShowing = false;
        }
        return close;
    }
}

public static class UniWebViewHelper
{
    /// <summary>A file URL for a path under the streaming assets folder.</summary>
    public static string streamingAssetURLForPath(string path)
    {
        return "file://" + Application.streamingAssetsPath + "/" + path;
    }
}
