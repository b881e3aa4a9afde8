/*
 * Filter panel with an episodes button and a clips button that slides vertically by tween and
 * reports "open", "close" and "change" through a dispatcher created on first use. Init selects
 * episodes and wires both buttons' clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class YouTubeFilterUI : MonoBehaviour 
{
	public YouTubeFilterButton EpisodesButton;
	public YouTubeFilterButton ClipsButton;

	BasicTween tween;

	private EventDispatcher _dispatch;
	public EventDispatcher Dispatch {
		get {
			if(_dispatch == null) _dispatch = new EventDispatcher();
			return _dispatch;
		}
	}

	bool isOpening = false;
	bool isClosing = false;

	public string CurrentSelection = string.Empty;

	RectTransform _rectTrans;
	RectTransform RectTrans { 
		get { 
			if( _rectTrans == null ) 
			{ 
				_rectTrans = this.GetComponent<RectTransform>();
			} 
			return _rectTrans; 
		} 
	}



	public void Init()
	{
        EpisodesButton.Selected = true;
        ClipsButton.Selected = false;

        EpisodesButton.Button.AddEventListener("click", OnButtonClick);
		ClipsButton.Button.AddEventListener("click", OnButtonClick);     
	}

	public void Open() 
	{
		isOpening = true;
		isClosing = false;
    	// Slides y from 275 to 0; Close starts from the current y, so it can interrupt an opening.
    	tween     = new BasicTween(275f,0f,0.5f,Ease.ExpoEaseOut,0.5f);
	}

	public void Close()
	{
		isClosing = true;
		isOpening = false;
    	tween     = new BasicTween(this.RectTrans.anchoredPosition.y,275f,0.5f,Ease.QuartEaseInOut,0f);
	}

	public void Update()
	{
		if(tween != null)
		{
			this.RectTrans.anchoredPosition = new Vector2(0f,tween.value);
			tween.Update();

			// On completion, only the pending direction's event fires once, then the tween is
			// cleared so positioning stops.
			if(tween.IsComplete)
			{
			    if(isOpening) {
			    	Dispatch.DispatchEvent("open");
			    	isOpening = false;
			    }
			    if(isClosing) {
			    	Dispatch.DispatchEvent("close");
			    	isClosing = false;
			    }
				tween = null;
			}
		}
	}

	void OnButtonClick(string id)
	{
		// Unknown ids leave the buttons as they are but still become CurrentSelection and dispatch
		// "change".
		switch(id)
		{
			case "episodes":
				EpisodesButton.Selected = true;
				ClipsButton.Selected    = false;
				break;
			case "clips":
				EpisodesButton.Selected = false;
				ClipsButton.Selected    = true;
				break;
		}
		CurrentSelection = id;

		Dispatch.DispatchEvent("change");
	}

}
