/*
 * Contract that DialogManager uses to load, show, hide and dispose each dialog, with transition
 * times it waits on.
 */
using UnityEngine;

public abstract class Dialog : MonoBehaviour
{
	public abstract bool CachePrefab { get; }
	public abstract bool KeepInMemory { get; }
	public abstract float ShowTransitionTime { get; }
	public abstract float HideTransitionTime { get; }

	// uses for controllers to activate
	public abstract void Initialize();
	public abstract void Hibernate();

	// State Management
	public abstract void Show(object message);
	public abstract void Hide();

	// Interruption
	public virtual string InterruptWithOtherDialog()
	{
		return null;
	}

	public virtual void OnShown() { }
	public virtual void OnHidden() { }
}
