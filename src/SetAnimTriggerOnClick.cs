using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Sets an animator trigger each time the object is clicked; the animator defaults to the one on
/// this object.
/// </summary>
public class SetAnimTriggerOnClick : MonoBehaviour, IPointerClickHandler
{
	public Animator animator;
	public string triggerName;

	void Awake()
	{
		if (animator == null)
		{
			animator = GetComponent<Animator>();
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		animator.SetTrigger(triggerName);
	}
}
