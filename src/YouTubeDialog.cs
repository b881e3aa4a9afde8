/*
 * Runs a dialog that lists videos from a manager singleton in a horizontal scroll area with
 * parallax backdrop layers, and plays the chosen one. Show picks video and thumbnail quality from
 * the network type and registers the manager callbacks; DelayedShow starts a tint fade. Update
 * then steps the fades: opening fades the tint in, enables the environment and fades it out, then
 * shows either the no-internet notice or the list. The list loads through the Loader's open and
 * close events into PopulateContent. Clicking a video or hiding fades the tint back in and closes
 * the items; for a click, the video starts once that fade completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class YouTubeDialog : HanazukiDialog
{
    /// <summary>
    /// Gap between neighbouring items; CONTENT_BUFFER is the margin before the first item and after
    /// the last.
    /// </summary>
    private const float CONTENT_SPACING = 70.0f;
    private const float CONTENT_BUFFER = 50.0f;

    public RectTransform ContentContainer;
    public RectTransform[] ParalaxLayers;

    public YouTubeSceneStarController Stars;
    public RectTransform SceenRect;
    public CanvasGroup Tint;

    public YouTubeFilterUI UI;
    public YouTubeLoader Loader;

    public GameObject Environment;
    public GameObject NoInternet;
    public GameObject VideoLoadingBadge;
    public HideableElement BackButton;

    [SerializeField]
    private ScrollRect _scrollArea;
    [SerializeField]
    private YoutubeContent _contentPrefab;

    private YoutubeManager _youtubeManager;
    private List<YoutubeContent> _youtubecontent;
    /// <summary>
    /// Empty means there is nothing to play when the closing fade completes.
    /// </summary>
    private string selectedVideoId = string.Empty;

    private BasicTween fadeTween;
    /// <summary>
    /// isOpenning and isClosing choose which fade path Update runs; hasFadedIn splits the opening
    /// fade into its in and out halves.
    /// </summary>
    private bool isOpenning;
    private bool isClosing;
    private bool isLoadingContent;
    /// <summary>
    /// Makes ReturnFromVideoCallback act once per video; it is cleared when the closing fade
    /// finishes.
    /// </summary>
    private bool hasReturnedFromVideo;
    private bool hasFadedIn;
    private BasicTween slideTween;
    private bool isConnectedToInternet;

    /// <summary>
    /// Resets to a transparent tint with the environment and no-internet notice hidden.
    /// InitYoutubeManager runs before base.Show, so the item list and callbacks exist first.
    /// </summary>
    public override void Show(object message)
    {
        Tint.gameObject.SetActive(true);
        Environment.SetActive(false);
        Tint.alpha = 0f;
        NoInternet.SetActive(false);
        hasFadedIn = false;
        isOpenning = false;
        isClosing = false;
        InitYoutubeManager();
        base.Show(message);
    }

    private void InitYoutubeManager()
    {
        _youtubeManager = YoutubeManager.Instance;
        _youtubeManager.SetCallbacks(CompleteLoadingContent, ReturnFromVideoCallback, PointOfNoReturn);
        _youtubecontent = new List<YoutubeContent>();
        isConnectedToInternet = true;

        // Local network gives HD video and carrier data gives LOW, both with STANDARD thumbnails.
        // With no connection, only the no-internet flag is set and the quality settings stay as
        // they were.
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                {
                    isConnectedToInternet = false;
                    break;
                }
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                {
                    _youtubeManager._videoQuality = YoutubeManager.VideoQuality.HD;
                    _youtubeManager._thumbQuality._quality = YoutubeManager.ThumbQuality.Quality.STANDARD;
                    break;
                }
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                {
                    _youtubeManager._videoQuality = YoutubeManager.VideoQuality.LOW;
                    _youtubeManager._thumbQuality._quality = YoutubeManager.ThumbQuality.Quality.STANDARD;
                    break;
                }
        }
    }

    protected override void DelayedShow()
    {
        Stars.Init();

        UI.Init();
        UI.Dispatch.AddEventListener("change", OnUISelectedChange);

        Loader.Dispatch.AddEventListener("open", OnLoaderOpen);
        Loader.Dispatch.AddEventListener("close", OnLoaderClose);

        // Starts at the screen width until PopulateContent resizes it to fit the items.
        ContentContainer.sizeDelta = new Vector2(SceenRect.rect.width, 910.0f);

        hasFadedIn = false;
        isOpenning = true;
        isClosing = false;
        // Fades the tint from 0 to 1 over 0.5 s; Update drives the rest of the opening sequence.
        fadeTween = new BasicTween(0.0f, 1.0f, 0.5f, Ease.SineEaseIn);
    }

    public override void Hide()
    {
        HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.None, 0.0f);
        _youtubeManager.StopAllCoroutines();
        UI.Close();
        isOpenning = false;
        isClosing = true;
        selectedVideoId = string.Empty;

        // Starts from the current alpha, so hiding partway through a fade continues from there.
        fadeTween = new BasicTween(Tint.alpha, 1.0f, 0.5f, Ease.SineEaseOut);
        base.Hide();
    }

    public void OnDisable()
    {
        RemoveContent();
    }

    /// <summary>
    /// Episodes slide to 0 and clips to the first non-episode item's x; any other selection slides
    /// to 0. Inertia stays off until Update sees the slide complete.
    /// </summary>
    private void OnUISelectedChange()
    {
        float sliderX = 0.0f;
        switch (UI.CurrentSelection)
        {
            case "episodes":
                {
                    sliderX = 0.0f;
                    break;
                }
            case "clips":
                {
                    sliderX = GetFirstClipX();
                    break;
                }
        }

        _scrollArea.inertia = false;
        slideTween = new BasicTween(ContentContainer.anchoredPosition.x, -sliderX, 0.5f, Ease.ExpoEaseOut);
    }

    public void Update()
    {
        // The first completion means the tint is fully in: it swaps in the environment and starts
        // a fade out. The second completion clears the tween and shows either the no-internet
        // notice or the list.
        if (isOpenning && fadeTween != null)
        {
            Tint.alpha = fadeTween.Update();

            if (fadeTween.IsComplete)
            {
                if (hasFadedIn)
                {
                    Tint.alpha = 0.0f;
                    isOpenning = false;
                    fadeTween = null;

                    if (isConnectedToInternet == false)
                    {
                        NoInternet.SetActive(true);
                    }
                    else
                    {
                        RefreshList();
                    }

                    HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.CloseOnly, 0.0f);
                }
                else
                {
                    fadeTween = new BasicTween(1.0f, 0.0f, 0.5f, Ease.SineEaseOut);
                    Environment.SetActive(true);
                    hasFadedIn = true;
                }
            }
        }

        if (isClosing && fadeTween != null)
        {
            // Reads the value before advancing the tween, so the alpha shown trails it by one
            // step.
            Tint.alpha = fadeTween.value;
            fadeTween.Update();

            if (fadeTween.IsComplete)
            {
                Tint.alpha = 1.0f;
                CloseContent(false);
                // Only a video click sets selectedVideoId and Hide clears it, so after Hide the
                // fade just closes the items.
                if (selectedVideoId != string.Empty)
                {
                    _youtubeManager.StartVideo(selectedVideoId);
                }
                hasReturnedFromVideo = false;
                isClosing = false;
            }
        }

        if (slideTween != null)
        {
            // The slide writes x directly and pins y at 0.
            ContentContainer.anchoredPosition = new Vector2(slideTween.value, 0.0f);
            slideTween.Update();

            if (slideTween.IsComplete)
            {
                slideTween = null;
                _scrollArea.inertia = true;
            }
        }

        // force to zero if there is no content
        if (_youtubecontent == null || _youtubecontent.Count == 0)
        {
            DoParalax(0.0f);
        }
        else
        {
            // Clamped because the ScrollRect's normalized position can leave the 0–1 range when
            // content is pulled past its edges.
            DoParalax(Mathf.Clamp(_scrollArea.normalizedPosition.x, 0.0f, 1.0f));
        }
    }

    /// <summary>
    /// Acts only during a load started by RefreshList: the open event requests the playlist, and
    /// the close event builds the items.
    /// </summary>
    private void OnLoaderOpen()
    {
        if (isLoadingContent == true)
        {
            _youtubeManager.GetPlaylistVideos();
        }
    }

    private void OnLoaderClose()
    {
        if (isLoadingContent == true)
        {
            isLoadingContent = false;
            PopulateContent();
        }
    }

    private void PointOfNoReturn()
    {
        BackButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades the tint from 1 to 0 and re-enters the opening path. Since hasFadedIn is still true
    /// from the first open, completion goes straight to refreshing the list.
    /// </summary>
    private void ReturnFromVideoCallback()
    {
        if (hasReturnedFromVideo == true)
        {
            return;
        }

        VideoLoadingBadge.SetActive(false);
        isOpenning = true;
        fadeTween = new BasicTween(1.0f, 0.0f, 0.5f, Ease.SineEaseOut, 0.5f);
        Tint.gameObject.SetActive(true);
        hasReturnedFromVideo = true;
    }

    /// <summary>
    /// On error, only a log is written and the Loader is left open.
    /// </summary>
    private void CompleteLoadingContent()
    {
        if (_youtubeManager.Error == true)
        {
            Debug.Log("Manager error: " + _youtubeManager.ErrorStr);
        }
        else
        {
            Loader.Close();
        }
    }

    public void OnVideoClick(string id)
    {
        HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.None, 0.0f);
        UI.Close();
        selectedVideoId = id;
        isClosing = true;
        fadeTween = new BasicTween(Tint.alpha, 1.0f, 0.5f, Ease.SineEaseOut);
        BackButton.gameObject.SetActive(true);
        BackButton.ForceState(false);
        BackButton.SetShowing(true, 0.5f, null);

        VideoLoadingBadge.SetActive(true);
    }

    /// <summary>
    /// Each layer slides by the amount it is wider than the screen, scaled by the scroll fraction.
    /// Example: a 3000-wide layer on a 1920-wide screen at 0.5 moves to x = -540.
    /// </summary>
    private void DoParalax(float percScroll)
    {
        for (int i = 0; i < ParalaxLayers.Length; ++i)
        {
            float w = ParalaxLayers[i].sizeDelta.x;
            float pw = SceenRect.rect.width;
            float offset = (w - pw) * percScroll;
            ParalaxLayers[i].anchoredPosition = new Vector2(-offset, 0.0f);
        }
    }

    public void OnButtonPressRefresh()
    {
        RefreshList();
    }

    private void PopulateContent()
    {
        List<VideoData> videoData = _youtubeManager.VideoData;
        // Sorted in place with a VideoData instance as comparer, so the manager's own list order
        // changes too.
        videoData.Sort(new VideoData());

        float cx = CONTENT_BUFFER;

        for (int i = 0; i < videoData.Count; i++)
        {
            YoutubeContent item = Instantiate<YoutubeContent>(_contentPrefab);
            item.name = "Content_" + i;
            item.Init(this, videoData[i].Id, videoData[i].Title, videoData[i].Text2D, i);
            item.transform.SetParent(_scrollArea.content.transform, false);
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(cx, -1200.0f);
            // Example with two 400-wide items: cx goes 50, 520, 990, then minus 20 gives 970,
            // leaving a 50 margin after the last item. With no videos, the width becomes 30.
            cx += item.Width + CONTENT_SPACING;
            _youtubecontent.Add(item);
        }

        cx -= CONTENT_SPACING - CONTENT_BUFFER;     // end with the buffer instead of the spacing
        ContentContainer.sizeDelta = new Vector2(cx, 910.0f);
        OpenContent();
    }

    private float GetFirstClipX()
    {
        for (int i = 0; i < _youtubecontent.Count; i++)
        {
            if (_youtubecontent[i].IsEpside == false)
            {
                return _youtubecontent[i].GetComponent<RectTransform>().anchoredPosition.x;
            }
        }
        return 0.0f;
    }


    private void OpenContent()
    {
        for (int i = 0; i < _youtubecontent.Count; i++)
        {
            _youtubecontent[i].Open();
        }

        UI.Open();
    }

    private void CloseContent(bool animate)
    {
        for (int i = 0; i < _youtubecontent.Count; i++)
        {
            _youtubecontent[i].Close(animate);
        }
    }

    public void CancelVideo()
    {
        _youtubeManager.CancelVideo();
    }

    /// <summary>
    /// Reopens existing items without reloading. Only an empty list clears old content and starts a
    /// fresh load through the Loader.
    /// </summary>
    private void RefreshList()
    {
        if (_youtubeManager == null || _youtubecontent == null)
        {
            return;
        }

        if (_youtubecontent != null && _youtubecontent.Count > 0)
        {
            OpenContent();
        }
        else
        {
            RemoveContent();
            isLoadingContent = true;
            Loader.Open();
        }
    }

    /// <summary>
    /// Also called from OnDisable, so the items are destroyed whenever the dialog object is
    /// disabled.
    /// </summary>
    private void RemoveContent()
    {
        if (_youtubecontent == null)
        {
            return;
        }

        for (int i = 0; i < _youtubecontent.Count; i++)
        {
            Destroy(_youtubecontent[i].gameObject);
        }
        _youtubecontent.Clear();
    }
}
