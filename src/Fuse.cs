using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps the children of its object hidden for delay seconds after it starts, then shows them, so
/// an object can be made at once and appear later (the tray arrow appears with its sound).
/// </summary>
public class Fuse : MonoBehaviour
{
	/// <summary>
	/// Seconds before the children appear. Read when the object starts, so it can still be set
	/// right after the object is made.
	/// </summary>
	public float delay;

	void Start()
	{
		StartCoroutine(Burn());
	}

	IEnumerator Burn()
	{
		SetChildrenActive(false);
		yield return new WaitForSeconds(delay);
		SetChildrenActive(true);
	}

	private void SetChildrenActive(bool active)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(active);
		}
	}
}
