/*
 * Slides Container between y -750 and 0, activating itself on open. After a closing tween
 * finishes, it waits chugDelay before deactivating and dispatching "close".
 */
using UnityEngine;

public class YouTubeLoader : MonoBehaviour 
{
	public RectTransform Container;

	BasicTween tween;

	bool isOpenning = false;
	bool isClosing = false;

	private EventDispatcher _dispatch;
	public EventDispatcher Dispatch {
		get {
			if(_dispatch == null) _dispatch = new EventDispatcher();
			return _dispatch;
		}
	}

	public void Open()
	{
    	tween = new BasicTween(-750f,0f,0.75f,Ease.BackEaseOut,0);
		isOpenning = true;
		isClosing = false;
		this.gameObject.SetActive(true);
	}

	public void Close()
	{
		chugDelay = 0.1f;
    	tween = new BasicTween(0f,-750f,0.75f,Ease.BackEaseIn,0);
    	isClosing = true;
	}

	float chugDelay = 0f;

	public void Update()
	{
		if(tween != null)
		{
			Container.anchoredPosition = new Vector2(0f,tween.value);
			tween.Update();
			if(tween.IsComplete)
			{
				// After opening, the finished tween is kept, so its end value is reapplied every
				// frame until Close replaces it.
				if(isOpenning) {
					Dispatch.DispatchEvent("open");
					isOpenning = false;
				}
				if(isClosing)
				{
					// With 0.1 s set, the close waits about that long past the tween's end.
					if( chugDelay > 0 )
					{
						chugDelay -= Time.deltaTime;
						Container.anchoredPosition = new Vector2(0f,tween.value);
					} else
					{
						this.gameObject.SetActive(false);
						isClosing = false;
						Dispatch.DispatchEvent("close");
						tween = null;
					}
				}
			}
		}
	}
}
