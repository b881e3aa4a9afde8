/*
 * Makes a UI button that reacts to pointer input by tinting its assigned texts and images and
 * shrinking its container while held, then easing the scale back on release. Clicks are throttled
 * by a short cooldown and reported three ways: through the inspector event, an optional sound, and
 * listeners registered by event name through AddEventListener. Init builds the tint wrappers and
 * the listener table when first needed. Start, Disable and the listener methods call it if it has
 * not run, and the pointer handlers and Enable rely on it having run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.Events;

[System.Serializable]
public class SnappyButtonEvent : UnityEvent<string>{
	/// <summary>
	/// Key that OnPointerClick dispatches to listeners registered through AddEventListener.
	/// </summary>
	public const string CLICK = "click";
}

public class SnappyButton : MonoBehaviour
	, IPointerDownHandler
	, IPointerUpHandler
	, IPointerExitHandler
	, IPointerClickHandler
{
	public string id        = string.Empty;

	[SerializeField] private GameObject container     = null;
	[SerializeField] private GameObject hitArea       = null;
	[SerializeField] private Text[] textFields        = null;
	[SerializeField] private Image[] images           = null;

	//Colors
	[SerializeField] private Color tintColor          = Color.gray;
	/// <summary>
	/// Scale applied to the container while pressed; its x value is also the start of the release
	/// tween.
	/// </summary>
	private Vector3 pressScale = new Vector3(0.9f, 0.9f, 0.9f);

	//Click handler
	[SerializeField] SnappyButtonEvent OnClick        = null;

	//Sounds
	[SerializeField]
	private GameObject ClickSFX                        = null;
	

	/// <summary>
	/// Separate from the component's own enabled flag: when false, every pointer handler returns
	/// early and clicks are ignored.
	/// </summary>
	private bool _enabled = true;

	//Components
	private BasicTween scaleTween = null;
	private List<SnappyButtonText> texts                     = null;
	private List<SnappyButtonImage> tintImages               = null;
	private Dictionary<string, SnappyButtonEvent> eventDictionary = null;

	//State
	private bool _initialized                  = false;
	private bool _pressed                      = false;
	/// <summary>
	/// Seconds left before another click is accepted. It is set to CLICK_DELAY on each accepted
	/// click and counted down in Update, so two clicks 0.3 seconds apart fire once.
	/// </summary>
	private float _clickDelay                  = 0f;
	private const float CLICK_DELAY            = 0.5f;
	
	/// <summary>
	/// Set on application quit so OnEnable stops touching the container while the scene is torn
	/// down.
	/// </summary>
	private bool _quitting = false;

	public void Start(){   
		if(!_initialized){
			Init();
		}
	}

	public void OnApplicationQuit(){
		_quitting = true;
	}

	public void OnEnable(){
		if(_quitting){
			return;
		}
		// Dropping any running tween and resetting the scale means a button hidden mid-press
		// reappears at full size.
		scaleTween = null;
		container.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	public void OnDisable(){
		if(_quitting){
			return;
		}
	}

	/// <summary>
	/// Calling this again replaces the listener table, dropping any listeners already registered.
	/// </summary>
	public void Init(){
		eventDictionary = new Dictionary<string, SnappyButtonEvent>();
		texts = new List<SnappyButtonText>();
		if(textFields != null){
			foreach(var text in textFields){
				texts.Add(new SnappyButtonText(text, text.color, tintColor, text.GetComponent<Outline>()));
			}
		}
			
		tintImages = new List<SnappyButtonImage>();
		if(images != null){
			foreach(var img in images){
				tintImages.Add(new SnappyButtonImage(img, img.color, tintColor));
			}
		}
		_initialized = true;
		_quitting = false;
	}


	public void Update(){
		// Only x and y follow the tween; z is set to 1.
		if(scaleTween != null && !scaleTween.IsComplete){
			float outValue = scaleTween.Update();
			container.transform.localScale = new Vector3(outValue, outValue, 1f);
		}

		if(_clickDelay > 0f){
			_clickDelay -= Time.deltaTime;
		}
	}

	public void Disable(bool tint = true){
		if(_enabled == false){
			return;	
		}

		if(!_initialized){
			Init();
		}
		if(tint){
			TintImages(true);
			TintText(true);
		}
		_enabled = false;
	}

	public void Enable(){
		if(_enabled){
			return;	
		}
		TintImages(false);
		TintText(false);
		_enabled = true;
	}

	private void TintImages(bool tint){
		for(int i = 0; i < tintImages.Count; i++){
			tintImages[i].Tint(tint);
		}
	}
	private void TintText(bool tint){
		for(int i = 0; i < texts.Count; i++){
			texts[i].Tint(tint);
		}
	}

	public void OnPointerDown(PointerEventData eventData){
		if(_enabled == false){
			return;	
		}
		TintImages(true);
		TintText(true);
		scaleTween = null;
		container.transform.localScale = pressScale;
		_pressed = true;
	}
	public void OnPointerUp(PointerEventData eventData){
		if(_enabled == false){
			return;
		}
		if(_pressed == false){
			return;
		}

		TintImages(false);
		TintText(false);
		// Eases the scale from 0.9 back to 1 over 0.35 seconds, applied frame by frame in Update.
		scaleTween = new BasicTween(pressScale.x, 1f, 0.35f, Ease.QuintEaseOut);
		_pressed = false;
	}

	public void OnPointerExit(PointerEventData eventData){
		if(_enabled == false){
			return;	
		}
		// Leaving while held counts as a release, so the button untints and springs back without
		// the pointer coming up over it.
		if(_pressed){
			OnPointerUp(eventData);
		}
	}

	public virtual void OnPointerClick(PointerEventData eventData){
		

		if(_enabled == false){
			return;	
		}
		if(_clickDelay > 0f){
			return;
		}
		_clickDelay = CLICK_DELAY;
		if(OnClick != null){
			OnClick.Invoke(id);
		}
		if(ClickSFX != null){
			SFXManager.Instance.Play(ClickSFX);
		}
		// Listeners added with AddEventListener for the click key receive the button's id, after
		// the inspector event has fired.
		DispatchEvent(SnappyButtonEvent.CLICK);
}

	public void AddEventListener(string eventType, UnityAction<string> listener){
		if(!_initialized){
			Init();
		}

		SnappyButtonEvent ev = null;
		// A new event name gets its own event object, created on first registration.
		if(eventDictionary.TryGetValue(eventType, out ev)){
			ev.AddListener(listener);
		}else{
			ev = new SnappyButtonEvent();
			ev.AddListener(listener);
			eventDictionary.Add(eventType, ev);			
		}
	}

	public void RemoveEventListener(string eventType, UnityAction<string> listener){
		if(!_initialized){
			Init();
		}

		SnappyButtonEvent ev = null;
		// Removing a listener from an unknown event name does nothing.
		if(eventDictionary.TryGetValue(eventType, out ev)){
			ev.RemoveListener(listener);
		}

	}
	
	private void DispatchEvent(string eventType){
		SnappyButtonEvent ev = null;
		if(eventDictionary.TryGetValue(eventType, out ev)){
			ev.Invoke(id);
		}
	}
}

public class SnappyButtonText{
	private Text text                                       = null;
	private Color tintColor;
	private Color initialColor;
	private Outline outline = null;
	private float outlineAlpha;

	public SnappyButtonText(Text text, Color initialColor, Color tintColor, Outline outline = null){
		this.text = text;
		this.initialColor = initialColor;
		this.tintColor = tintColor;
		this.outline = outline;
		if(outline != null){
			outlineAlpha = outline.effectColor.a;
		}
	}
	public void Tint(bool tint){
		if(tint){
			text.color = tintColor;
			// The outline takes the tint's colour but keeps its original alpha. On untint it takes
			// the text's initial colour, not its original outline colour.
			if(outline != null){
				Color c = tintColor;
				c.a = outlineAlpha;
				outline.effectColor = c;
			}
		}else{
			text.color = initialColor;
			if(outline != null){
				Color c = initialColor;
				c.a = outlineAlpha;
				outline.effectColor = c;
			}
		}
	}
}

public class SnappyButtonImage{
	private Image image                   = null;
	private Color tintColor;
	private Color initialColor;

	public SnappyButtonImage(Image image, Color initialColor, Color tintColor){
		this.image = image;
		this.initialColor = initialColor;
		this.tintColor = tintColor;
	}
	public void Tint(bool tint){
		if(tint){
			image.color = tintColor;
		}else{
			image.color = initialColor;
		}
	}
}
