/*
 * Base for menu transitions: it calls Initialize once in Awake, and subclasses advance the effect
 * through UpdateTransition.
 */
using UnityEngine;

public abstract class ContextualMenuTransitionBase : MonoBehaviour
{
	public float Duration = 0.5f;
	public bool IsInitialized { get; private set; }

	public virtual bool IsFullyVisible { get; private set; }
	public virtual bool IsFullyHidden { get; private set; }

	public ContextualMenuTransitionBase()
	{
		IsInitialized = false;
	}

	private void Awake()
	{
		if (!IsInitialized)
		{
			Initialize();
		}
	}

	/// <summary>
	/// Overrides must call this base method, or IsInitialized stays false.
	/// </summary>
	protected virtual void Initialize()
	{
		IsInitialized = true;
	}

	public abstract void UpdateTransition(float deltaTime);
}
