/*
 * Opens a bundled HTML page in a UniWebView that is created on demand under a container object,
 * and picks the page URL by platform. On Android the page comes from an android_asset file URL; on
 * other platforms it comes from the streaming assets URL. When the web view asks to close, this
 * object is hidden and the created web view object is destroyed.
 */
using UnityEngine;

public class PPUserAgreementViewer: MonoBehaviour {

  [SerializeField]
  private GameObject webViewContainer;

  private GameObject webViewGameObject;

  #region Public
  public void Open(string htmlPath)
  {
  // On Android, pages are read through the android_asset file URL from an AndroidCopy folder
  // instead of the streaming assets path.
  if (Application.platform == RuntimePlatform.Android)
  {
  OpenAndroid(htmlPath);
    }
    else
    {
    OpenNonAndroid(htmlPath);
    }
  }

  #endregion

  void OpenNonAndroid(string htmlPath)
    {
    this.gameObject.SetActive(true);

    // A new web view object is created on every Open, and the field keeps only the latest one for
    // the close handler to destroy.
    webViewGameObject = new GameObject("WebView");
    webViewGameObject.name = "WebView";
    webViewGameObject.transform.SetParent(webViewContainer.transform);
    var webView = webViewGameObject.AddComponent<UniWebView>();
    webView.toolBarShow = true;
    webView.alpha = 1;
          
    webView.url = Application.streamingAssetsPath + htmlPath;
    webView.url = UniWebViewHelper.streamingAssetURLForPath(htmlPath);
    webView.Load();
    webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);

    // The close handler is attached after Show. It returns true, which lets the web view close.
    webView.OnWebViewShouldClose += WebView_OnWebViewShouldClose;
  }

  void OpenAndroid(string htmlPath)
  {
      this.gameObject.SetActive(true);

    webViewGameObject = new GameObject("WebView");
    webViewGameObject.name = "WebView";
    webViewGameObject.transform.SetParent(webViewContainer.transform);
    var webView = webViewGameObject.AddComponent<UniWebView>();
    webView.toolBarShow = true;
    webView.alpha = 1;

    webView.url = "file:///android_asset/AndroidCopy/" + htmlPath;
    webView.Load();
    webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);

    webView.OnWebViewShouldClose += WebView_OnWebViewShouldClose;
  }

  /// <summary>
  /// Hides the viewer, destroys the web view object from the most recent Open if there is one, and
  /// returns true so the close goes ahead.
  /// </summary>
  private bool WebView_OnWebViewShouldClose(UniWebView webView)
    {
        this.gameObject.SetActive(false);
        if(webViewGameObject != null) 
        { 
            GameObject.Destroy(webViewGameObject); 
        }
        return true;
    }
}
