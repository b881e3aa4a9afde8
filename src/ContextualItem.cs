/*
 * A menu item tied to one contextual menu type. UpdateTransition moves its transition toward
 * visible while Showing is true and toward hidden otherwise.
 */
using UnityEngine;

public class ContextualItem : MonoBehaviour
{
	[SerializeField] protected ContextualMenuType _showOnContextType;
	[SerializeField] protected ContextualMenuTransitionBase _contextTransition;

	public ContextualItem()
	{
		Showing = false;
	}

	public bool Showing { get; set; }

	public ContextualMenuType ShowOnContext
	{
		get { return _showOnContextType; }
	}

	public void UpdateTransition(float deltaTime)
	{
		// Once the transition has reached the end that matches Showing, further updates do
		// nothing.
		bool isSettled = Showing ? _contextTransition.IsFullyVisible : _contextTransition.IsFullyHidden;
		if (isSettled)
		{
			return;
		}

		if (!Showing)
		{
			// A negative delta runs the transition backward to hide the item.
			deltaTime = -deltaTime;
		}

		_contextTransition.UpdateTransition(deltaTime);
	}
}
