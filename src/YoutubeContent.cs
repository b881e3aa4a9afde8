/*
 * Shows one video tile in the scrolling list. Init sets the thumbnail and headline and marks the
 * tile as an episode when the lower-cased headline contains "ep#". It also sets a start delay from
 * the tile's index. Open and Close start a vertical tween, and Update writes its value to the
 * tile's anchored y each frame. When the tween finishes, Update raises "open" or "close" on
 * Dispatch. A click hands the video id to the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class YoutubeContent : MonoBehaviour 
{
	public Image Thumb;
	public Text Headline;
	public RectTransform Rect;
	public SnappyButton Button;
	
	private YouTubeDialog _dialog;
	private string _videoID;
	
	/// <summary>
	/// The dispatcher is created on first access, so listeners can subscribe at any time.
	/// </summary>
	public EventDispatcher Dispatch 
	{
		get
		{
			if (_dispatch == null)
				_dispatch = new EventDispatcher();
			return _dispatch;
		}
	}
	
	public string VideoID 
	{
		get { return _videoID; }
	}
	
	public float Width 
	{
		get { return Rect.sizeDelta.x; }
	}
	
	public bool IsEpside 
	{
		get { return _isEpisode; }
	}
	
	private float delay;
	private BasicTween tween;
	private bool isOpenning;
	private bool isClosing;
	private Texture2D _videoThumb;
	private bool _isEpisode;
	private EventDispatcher _dispatch;
	
	public void Init(YouTubeDialog dialog, string videoId, string headline, Texture2D text2d, int index)
	{
		_dialog = dialog;
		_videoID = videoId;
		
		_videoThumb = text2d;
		
		string episodeString = "ep#";
		
		if (headline.ToLower().Contains(episodeString))
			_isEpisode = true;
		else
			_isEpisode = false;
		
		Headline.text = headline;
		Thumb.sprite = Sprite.Create(text2d, new Rect(0, 0, _videoThumb.width, _videoThumb.height), new Vector2(0.5f, 0.5f));
		
		// Standard-quality thumbnails are drawn 1.3 times taller than wide scale.
		if (YoutubeManager.Instance._thumbQuality._quality == YoutubeManager.ThumbQuality.Quality.STANDARD)
			Thumb.transform.localScale = new Vector3(1f, 1.3f, 1f);
		
		// Each tile starts 0.1 later than the one before it: index 0 waits 0.25 and index 3 waits
		// 0.55.
		delay = (index * 0.1f) + 0.25f;
		Button.AddEventListener("click", OnClick);
	}
	
	public void Open() 
	{
		isOpenning = true;
		tween = new BasicTween(-1200, 0, 1f, Ease.BackEaseOut, delay);
	}
	
	public void Close(bool animate)
	{
		if (animate) 
		{
			isClosing = true;
			tween = new BasicTween(0, -1200, 1f, Ease.BackEaseIn, delay);
		}
		else 
		{
			Rect.anchoredPosition = new Vector2(Rect.anchoredPosition.x, -1200);
		}
	}
	
	public void Update() 
	{
		if (tween != null) 
		{
			Rect.anchoredPosition = new Vector2(Rect.anchoredPosition.x, tween.value);
			tween.Update();
			
			if (tween.IsComplete) 
			{
				if (isOpenning) 
				{
					isOpenning = false;
					Dispatch.DispatchEvent("open");
				}
				
				if (isClosing) 
				{
					isClosing = false;
					Dispatch.DispatchEvent("close");
				}
				
				// Once the tween is cleared, Update stops moving the tile until Open or Close
				// starts a new tween.
				tween = null;
			}
		}
	}
	
	private void OnClick(string param) 
	{
		_dialog.OnVideoClick(_videoID);
	}	
}
