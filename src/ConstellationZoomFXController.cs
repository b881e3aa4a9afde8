/*
 * Plays a screen zoom animation and relays two moments of it as "init" and "complete" events on a
 * lazily created dispatcher; Init must run before Play to fetch the Animator.
 */
using UnityEngine;

public class ConstellationZoomFXController : MonoBehaviour
{
	GameObject ZoomFX;
	Animator mAnimator;

	EventDispatcher mDispatch;
	public EventDispatcher Dispatch{ get{ if(mDispatch == null) mDispatch = new EventDispatcher(); return mDispatch; } }

	public void Init()
	{
		mAnimator = GetComponent<Animator> ();
	}

	public void Play()
	{
		mAnimator.Play ("ScreenZoom_Animation");
	}

	public void ShowConstellation()
	{
		Debug.Log ("show constellation!!!");
		Dispatch.DispatchEvent ("init");
	}

	public void OnComplete()
	{
		Debug.Log ("animation complete");
		Dispatch.DispatchEvent ("complete");
	}
}
