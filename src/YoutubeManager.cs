/*
 * Singleton that fetches YouTube Data API v3 listings and plays a chosen video. A listing request
 * starts a coroutine that reads the items, then launches one details request and one thumbnail
 * download per item. Each finished download adds a VideoData and bumps a counter, and StopLoading
 * fires the load callback once the counter reaches the item count. Update turns any load that
 * outlasts _LoadTimeout into an error. StartVideo resolves a stream URL on a worker thread, a
 * coroutine polls for it, then the video plays full screen and the return callback fires.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using System.Threading;

public class YoutubeManager : MonoBehaviour 
{
	[System.Serializable]
	public struct ThumbQuality
	{
		public Quality _quality;
		
		public enum Quality
		{
			DEFAULT,
			MEDIUM,
			HIGH,
			STANDARD,
			MAXRES
		}

		/// <summary>
		/// Maps the enum to its key under snippet.thumbnails in the API response; any unmatched
		/// value falls back to "default".
		/// </summary>
		public string QualityStr()
		{
			switch (_quality)
			{
			case Quality.DEFAULT:
				return "default";
			case Quality.MEDIUM:
				return "medium";
			case Quality.HIGH:
				return "high";
			case Quality.STANDARD:
				return "standard";
			case Quality.MAXRES:
				return "maxres"; 
			}
			return "default";
		}
	}
	
	public enum VideoQuality 
	{ 
		UHD = 2160,
		HHD = 1440,
		THD = 1084,
		HD = 720,
		STD = 480,
		LOW = 360
	}
	
	private static YoutubeManager _instance;
	private const string _defaultID = "YOUR_YOUTUBE_API_KEY";
	
	public string _appID;
	public string _playlistID;
	public string _channelID;
	
	public VideoQuality _videoQuality;
	public ThumbQuality _thumbQuality;
	
	public float _LoadTimeout;
	public int _maxResults;
	
	private System.Action _contentLoadedCallback;
	private System.Action _returnedFromVideoCallback;
	private System.Action _pointOfNoReturn;
	
	private YoutubeVideo _youTubeVideo;
	private List<VideoData> _videoData;
	private IEnumerator _loadingContentFunction;
	private string _errorStr;
	
	private float _time;
	private bool _loading;
	private bool _error;
	private int _completed;
	
	/// <summary>
	/// Uses a manager already in the scene, or creates one on a new GameObject, and runs Init in
	/// either case.
	/// </summary>
	public static YoutubeManager Instance 
	{
		get 
		{
			if (_instance == null) 
			{
				_instance = FindObjectOfType(typeof(YoutubeManager)) as YoutubeManager;
				
				if (_instance == null) 
				{
					GameObject go = new GameObject();
					go.name = "TheaterManager";
					_instance = go.AddComponent<YoutubeManager>() as YoutubeManager;
				}
				_instance.Init();
			}
			return _instance;
		}
	}
	
	public List<VideoData> VideoData
    {
        get { return _videoData; }
    }
	
	public string ErrorStr 
	{
		get { return _errorStr; }
	}
	
	public bool Error
	{
		get { return _error; }
	}
	
	/// <summary>
	/// A scene instance registers itself only when no instance is set yet.
	/// </summary>
	void Awake() 
	{
		if (_instance == null) 
		{
			Init();
			_instance = this;
		}
	}

	public void Init() 
	{
		_youTubeVideo = new YoutubeVideo();
		_videoData = new List<VideoData>();
	}
	
	void Update() 
	{
		// Real time keeps counting when time scale changes. The error is set before StopLoading so
		// the load callback sees it.
		if (_loading && Time.realtimeSinceStartup - _time > _LoadTimeout) 
		{
			_error = true;
			_errorStr = "Network timeout";
			StopLoading();
			StopCoroutine(_loadingContentFunction);
			_loadingContentFunction = null;
		}
	}
	
	public void SetCallbacks(System.Action completeLoading, System.Action returnFromVideo, System.Action pointOfNoReturn) 
	{
		_contentLoadedCallback = completeLoading;
		_returnedFromVideoCallback = returnFromVideo;
		_pointOfNoReturn = pointOfNoReturn;
	}
	
	public void SearchVideos(string searchKey, string channelId, string category) 
	{
		// Only one listing request may run at a time; later calls are dropped with a warning.
		if (_loading) 
		{
			Debug.LogWarning("Warning: State is not in waiting, cannot do multiple actions - search");
			return;
		}
		
		string search = "https://www.googleapis.com/youtube/v3/search?q=" + searchKey + "&part=snippet,id&maxResults=" + _maxResults + "&type=video";
		
		if (!string.IsNullOrEmpty(channelId))
			search += "&channelId=" + channelId;
		if (!string.IsNullOrEmpty(category))
			search += "&category=" + category;
		
		// Results from the previous listing are discarded before the new request starts.
		_videoData.Clear();
		_loading = true;
		_error = false;
		_errorStr = string.Empty;
		_time = Time.realtimeSinceStartup;
		_loadingContentFunction = YouTubeV3GetVideosContent(search);
		StartCoroutine(_loadingContentFunction);
	}
	
	public void GetChannelPlaylistIDs() 
	{
		if (_loading) 
		{
			Debug.LogWarning("Warning: State is not in waiting, cannot do multiple actions - channelplaylists");
			return;
		}
	}
	
	public void GetPlaylistVideos() 
	{
		if (_loading) 
		{
			Debug.LogWarning("Warning: State is not in waiting, cannot do multiple actions - playlistvideos");
			return;
		}
		
		// The playlist id comes from localized copy, so the current language selects the playlist.
		string pList = Translator.Instance.GetCopy("youtube_lang_playlist");
		string youtubeCall = "https://www.googleapis.com/youtube/v3/playlistItems?part=snippet,id&playlistId=" + pList + "&key=" + _appID + "&maxResults=" + _maxResults + "&order=date";

		_videoData.Clear();
		_loading = true;
		_error = false;
		_errorStr = string.Empty;
		_time = Time.realtimeSinceStartup;
		_loadingContentFunction = YouTubeV3GetVideosContent(youtubeCall);
		StartCoroutine(_loadingContentFunction);
	}
	
	string _loadedVideo = null;
	bool _videoRequestDone = false;
	Thread _loadingThread;
	Coroutine _waitForVideo;
	
	public void StartVideo(string videoId) 
	{
		LocalyticsManager.TagVideoView(videoId);
		_loadedVideo = null;
		_videoRequestDone = false;
		
		// The worker publishes its result only if it is still the current _loadingThread. A
		// cancelled or replaced request therefore cannot overwrite newer state.
		_loadingThread = new Thread(delegate () {
			string url = null;
			try
			{
				url = _youTubeVideo.RequestVideo(videoId, (int)_videoQuality);
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("Warning: Video request error - Exception: " + e);
			}
			if (_loadingThread == Thread.CurrentThread)
			{
				_loadedVideo = url;
				_videoRequestDone = true;
			}
		});
		_loadingThread.Start();
		
		_waitForVideo = StartCoroutine(WaitForVideoLoad());
	}
	
	public void CancelVideo() 
	{
		if (_waitForVideo != null)
		{
			StopCoroutine(_waitForVideo);
			_waitForVideo = null;
		}
		// Clearing the reference makes a still-running worker discard its result.
		_loadingThread = null;
		_loadedVideo = null;
		_videoRequestDone = false;
		
		if (_returnedFromVideoCallback != null)
			_returnedFromVideoCallback();
	}
	
	IEnumerator WaitForVideoLoad() 
	{
		// Polls once per frame until the worker publishes a URL or finishes without one.
		while (_loadedVideo == null && !_videoRequestDone) 
			yield return new WaitForEndOfFrame();
		
		// A null or empty URL, whether from a failed request or an exception, is reported through
		// the return callback.
		if (string.IsNullOrEmpty(_loadedVideo))
		{
			Debug.LogWarning("Warning: Error getting video string, returned null/empty");
			_loadingThread = null;
			_waitForVideo = null;
			if (_returnedFromVideoCallback != null)
				_returnedFromVideoCallback();
			yield break;
		}
		
		// Runs once a URL exists, just before playback.
		if (_pointOfNoReturn != null) 
			_pointOfNoReturn();
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		YouTubePlayVideo(_loadedVideo);
		_loadingThread = null;
	}
	
	private void StopLoading() 
	{
		_loading = false;
		
		if (_contentLoadedCallback != null)
			_contentLoadedCallback();
	}
	
	private void YouTubePlayVideo(string video) 
	{
		if (string.IsNullOrEmpty(video)) 
		{
			Debug.LogWarning("Warning: Error getting video string, returned null/empty");
			return;
		}

		try 
		{
			Handheld.PlayFullScreenMovie(video, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
		}
		catch (System.Exception e) 
		{
			Debug.LogWarning("Warning: Video error - Expection: " + e);
		}
		finally 
		{
			// The return callback runs in finally, so the panel is notified even when playback
			// throws.
			if (_returnedFromVideoCallback != null)
				_returnedFromVideoCallback();
		}
	}

	private IEnumerator YouTubeV3GetVideosContent(string url) 
	{
		WWW call = new WWW(url);
		
		yield return call;

		JSONNode youtubeReturn = JSON.Parse(call.text);
		if (youtubeReturn != null)
			youtubeReturn = youtubeReturn["items"];

		// An empty body, or a missing or empty items array, ends the load as an error.
		if (call.text == string.Empty || call.text == null) {
			Debug.LogWarning("Warning: Error www text returned null");
			_error = true;
			_errorStr = "Video url returned empty response";
		} else if (youtubeReturn == null || youtubeReturn.Count <= 0) {
			Debug.LogWarning("No video returned");
			_error = true;
			_errorStr = "Video url returned no videos";
		}

		if (_error) {
			StopLoading();
			yield break;
		}
			
		Debug.Log(call.text);

		_completed = 0;
		
		for (int i = 0; i < youtubeReturn.Count; i++) 
		{
			// Search results carry the id under id.videoId, while playlist items carry it under
			// snippet.resourceId.videoId.
			string idStr = (string)youtubeReturn[i]["id"]["videoId"];
			
			if (string.IsNullOrEmpty(idStr))
				idStr = (string)youtubeReturn[i]["snippet"]["resourceId"]["videoId"];
			
			StartCoroutine(
				GetVideoInfo(
					idStr,
					(string)youtubeReturn[i]["snippet"]["thumbnails"][_thumbQuality.QualityStr()]["url"], 
					(string)youtubeReturn[i]["snippet"]["title"],
					(string)youtubeReturn[i]["snippet"]["description"],
					i
				)
			);
		}
		
		// Waits a frame at a time until every thumbnail download has counted itself in.
		while (_completed < youtubeReturn.Count) 
		{
			yield return null;
		}

		StopLoading();
	}
	
	private IEnumerator GetVideoInfo(string videoId, string videoThumb, string videoTitle, string videoDescription, int index) 
	{
		WWW ncal = new WWW("https://www.googleapis.com/youtube/v3/videos?key=" + _appID + "&part=contentDetails,statistics&id=" + videoId);
		
		yield return ncal;
		
		string title = videoTitle;
		string id = videoId;
		string thumb = videoThumb;
		
		// Passes the item's list index along so the panel can restore the response order.
		StartCoroutine(DownloadThumbs(new VideoData(title, thumb, id, index)));
	}
	
	private IEnumerator DownloadThumbs(VideoData data) 
	{
		WWW www = new WWW(data.Thumbnail);
		
		yield return www;

		// LoadImageIntoTexture replaces the initial 100x100 size with the downloaded image's own
		// size.
		Texture2D text2D = new Texture2D(100, 100);

		www.LoadImageIntoTexture(text2D);
		
		data.Text2D = text2D;
		
		_videoData.Add(data);
		
		// The counter goes up only after the entry is added, so the waiting coroutine sees
		// complete data.
		_completed++;
	}
}

/// <summary>
/// Holds one video's list data and also serves as the comparer that orders entries by Index.
/// </summary>
public class VideoData : IComparer<VideoData> 
{
	public Texture2D Text2D;
	public string Title;
	public string Thumbnail;
	public string Id;
	public int Index;

	public VideoData() {}
	public VideoData(string title, string thumbnail, string id, int index) 
	{
		Title = title;
		Thumbnail = thumbnail;
		Id = id;
		Index = index;
	}
	
	public int Compare(VideoData lhs, VideoData rhs)
	{
		// Nulls sort first. Otherwise entries compare by Index, so Index 2 against 5 gives -1 and
		// equal indexes give 0.
		if (lhs == null && rhs == null) return 0;
		if (lhs == null) return -1;
		if (rhs == null) return 1;
		if (lhs.Index == rhs.Index) return 0;
		else if (lhs.Index < rhs.Index) return -1;
		return 1;
	}
}
