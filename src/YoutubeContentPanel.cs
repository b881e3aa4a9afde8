/*
 * Hosts the scrolling list of video tiles. On enable it fades the tint out, and when that fade
 * ends RefreshList either reopens existing tiles or opens the loader. The loader's "open" event
 * asks YoutubeManager for the playlist, and its "close" event, raised after
 * CompleteLoadingContent, builds the tiles in PopulateContent. Clicking a tile fades the tint in,
 * then hides the tiles and starts the video; the manager's return callback fades the tint out
 * again. Update also drives the filter slide and maps the scroll position onto the parallax
 * layers.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class YoutubeContentPanel : ViewBehaviour 
{
	public RectTransform ContentContainer;
	public RectTransform[] ParalaxLayers;
	public YouTubeSceneStarController Stars;
	public RectTransform SceenRect;
	public CanvasGroup Tint;
	
	public YouTubeFilterUI UI;
	public YouTubeLoader Loader;

	[SerializeField]
	private ScrollRect _scrollArea;
	[SerializeField]
	private YoutubeContent _contentPrefab;
	
	private YoutubeManager _youtubeManager;
	private List<YoutubeContent> _youtubecontent;
	
	private const float CONTENT_SPACING = 70f;
	private const float CONTENT_BUFFER = 50f;
	
	private BasicTween fadeTween;
	
	private bool isOpenning;
	private bool isClosing;
	private bool isLoadingContent;
	private bool hasReturnedFromVideo;
	
	private string selectedVideoId = string.Empty;
	
	protected override void Init()
	{
		_youtubeManager = YoutubeManager.Instance;
		// Only the load-complete and return-from-video callbacks are registered here.
		_youtubeManager.SetCallbacks(CompleteLoadingContent, ReturnFromVideoCallback, null);
		_youtubecontent = new List<YoutubeContent>();
	}
	
	public void OnEnable() 
	{
		Stars.Init();
		
		UI.Init();
		UI.Dispatch.AddEventListener("change", OnUISelectedChange);
		
		Loader.Dispatch.AddEventListener("open", OnLoaderOpen);
		Loader.Dispatch.AddEventListener("close", OnLoaderClose);
		
		ContentContainer.sizeDelta = new Vector2(SceenRect.rect.width, 910f);
		
		isOpenning = true;
		fadeTween = new BasicTween(1f, 0f, 1f, Ease.SineEaseOut, 0.5f);
		Tint.gameObject.SetActive(true);
	}
	
	private BasicTween slideTween;
	
	private void OnUISelectedChange() 
	{
		float posX = 0f;
		switch (UI.CurrentSelection) 
		{
		case "episodes":
			posX = 0f;
			break;
		case "clips":
			posX = GetFirstClipX();
			break;
		}
		
		// Inertia stays off while the slide runs; Update turns it back on when the slide tween
		// completes.
		_scrollArea.inertia = false;
		// The target is the negated x, so a first clip at x 1290 moves the container to -1290.
		slideTween = new BasicTween(ContentContainer.anchoredPosition.x, -posX, 0.5f, Ease.ExpoEaseOut, 0f);
	}
	
	public void OnDisable() 
	{
		RemoveContent();
	}
	
	public void Update() 
	{
		if (isOpenning && fadeTween != null) 
		{
			Tint.alpha = fadeTween.value;
			fadeTween.Update();
			
			// When the fade-out finishes, the list is shown or loaded and the heads-up display
			// switches to dialog mode.
			if (fadeTween.IsComplete) 
			{
				Tint.alpha = 0;
				RefreshList();
				isOpenning = false;
				fadeTween = null;
				
				HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.GenericDialog, 0, true);
			}
		}
		
		if (isClosing && fadeTween != null) 
		{
			Tint.alpha = fadeTween.value;
			fadeTween.Update();
			
			if (fadeTween.IsComplete) 
			{
				Tint.alpha = 1;
				CloseContent(false);
				_youtubeManager.StartVideo(selectedVideoId);
				hasReturnedFromVideo = false;
				isClosing = false;
			}
		}
		
		if (slideTween != null) {
			ContentContainer.anchoredPosition = new Vector2(slideTween.value, 0);
			slideTween.Update();
			
			if (slideTween.IsComplete) {
				slideTween = null;
				_scrollArea.inertia = true;
			}
		}
		
		// With no tiles the layers stay at their start; otherwise the horizontal scroll fraction,
		// clamped to 0..1, drives them.
		if (_youtubecontent == null || _youtubecontent.Count == 0)
			DoParalax(0);
		else
			DoParalax(Mathf.Clamp(_scrollArea.normalizedPosition.x, 0f, 1f));
	}
	
	private void OnLoaderOpen() 
	{
		if (isLoadingContent)
			_youtubeManager.GetPlaylistVideos();
	}
	
	private void OnLoaderClose() 
	{
		if (isLoadingContent) 
		{
			isLoadingContent = false;
			PopulateContent();
		}
	}

	private void ReturnFromVideoCallback() 
	{
		// Repeated return callbacks for the same video start only one fade.
		if (hasReturnedFromVideo) {
			return;
		}
		isOpenning = true;
		fadeTween = new BasicTween(1f, 0f, 0.5f, Ease.SineEaseOut, 0.5f);
		Tint.gameObject.SetActive(true);
		hasReturnedFromVideo = true;
	}
	
	private void CompleteLoadingContent() 
	{
		// On error the loader stays open and no tiles are built; the message is only logged.
		if (_youtubeManager.Error)
			Debug.Log("Manager error: " + _youtubeManager.ErrorStr);
		else
			Loader.Close();
	}
	
	public void OnVideoClick(string id) 
	{
		HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.None, 0, true);
		UI.Close();
		selectedVideoId = id;
		isClosing = true;
		
		fadeTween = new BasicTween(Tint.alpha, 1f, 0.5f, Ease.SineEaseOut, 0f);
	}
	
	private void DoParalax(float percScroll)
	{
		for (int i = 0; i < ParalaxLayers.Length; i++)
		{
			float height = ParalaxLayers[i].sizeDelta.x;
			float screen = SceenRect.rect.width;
			
			// Each layer moves through its extra size beyond the screen width. A 3000 layer on a
			// 1920 screen at half scroll shifts left by 540.
			float paralax = (height - screen) * percScroll;
			ParalaxLayers[i].anchoredPosition = new Vector2(-paralax, 0);
		}
	}
	
	public void OnButtonPressRefresh() 
	{
		RefreshList();
	}

	const float SPACE_CONTENT = 20f;
	
	private void PopulateContent() 
	{
		List<VideoData> array = _youtubeManager.VideoData;
		// Thumbnail downloads finish in any order, so the shared list is sorted back by the index
		// each item had in the API response.
		array.Sort(new VideoData());
		
		// Tiles are laid out left to right from x 50, each one step of width plus 70 after the
		// last. Three 400-wide tiles sit at 50, 520 and 990.
		float pos = CONTENT_BUFFER;
		
		for (int i = 0; i < array.Count; i++) 
		{
			YoutubeContent go = GameObject.Instantiate(_contentPrefab) as YoutubeContent;
			go.name = "Content_" + i;
			go.transform.SetParent(_scrollArea.content.transform, false);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector2(pos, -1200);
			
			pos += go.Width + CONTENT_SPACING;
			_youtubecontent.Add(go);
		}
		
		// Taking 20 off the trailing gap sets the container width: for those three tiles, 1460
		// becomes 1440.
		pos += -SPACE_CONTENT;
		ContentContainer.sizeDelta = new Vector2(pos, 910f);
		
		OpenContent();
	}
	
	private float GetFirstClipX() 
	{
		for (int i = 0; i < _youtubecontent.Count; i++) 
		{
			if (_youtubecontent[i].IsEpside == false)
				return _youtubecontent[i].GetComponent<RectTransform>().anchoredPosition.x;
		}
		// If there are no clips, choosing "clips" slides to the start.
		return 0;
	}
	
	private void OpenContent() 
	{
		for (int i = 0; i < _youtubecontent.Count; i++)
			_youtubecontent[i].Open();
		UI.Open();
	}
	
	private void CloseContent(bool animate) 
	{
		for (int i = 0; i < _youtubecontent.Count; i++)
			_youtubecontent[i].Close(animate);
	}
	
	private void RefreshList() 
	{
		if (_youtubeManager == null || _youtubecontent == null) 
			return;
		
		// Existing tiles are just animated back in; an empty list clears leftovers and starts a
		// fresh load through the loader.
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
	
	private void RemoveContent() 
	{
		if (_youtubecontent == null) 
			return;
		
		for (int i = 0; i < _youtubecontent.Count; i++) 
			GameObject.Destroy(_youtubecontent[i].gameObject);
		
		_youtubecontent.Clear();
	}
}
