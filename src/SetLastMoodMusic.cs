/*
 * Remembers the last selected mood and, when the mood panel is dismissed, posts an audio event
 * named by the prefix plus that mood. If no mood has been chosen yet, it posts a separate event
 * instead.
 */
using UnityEngine;

public class SetLastMoodMusic : ViewBehaviour  
{
	[SerializeField] private string _moodEventNamePrefix;
	[SerializeField] private string _noMoodSetEventName;
	
	private string _moodName;
	
	protected override void Init()
	{
		_eventBus.OnMoodSelected.Subscribe(m => { _moodName = m.ToString(); });
		_viewBus.OnMoodPanelDismissed.Subscribe(SetPreviousMoodMusic);
	}
	
	/// <summary>
	/// The prefix-only value set first is always overwritten by one of the two branches below.
	/// </summary>
	private void SetPreviousMoodMusic()
	{	
		string moodEventName = _moodEventNamePrefix;
		
		if(_moodName != null)
		{
			moodEventName = _moodEventNamePrefix + _moodName;
		}
		else
		{	
			moodEventName = _noMoodSetEventName;
		}
		
		Fabric.EventManager.Instance.PostEvent(moodEventName);
	}
}
