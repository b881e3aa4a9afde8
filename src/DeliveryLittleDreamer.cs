/*
 * Plays the delivery of a treasure: the figure appears holding the treasure, drops it, and later
 * hides again.
 */
using System.Collections;
using UnityEngine;

public class DeliveryLittleDreamer : MonoBehaviour
{
	/// <summary>
	/// BeginDropRoutine sets up the treasure and starts the appearance routine. OnTreasureDrop and
	/// OnDeliveryComplete are public entry points for the later steps.
	/// </summary>
	public Transform handBone;
	public Transform treasureOrbTransform;

	public SpriteRenderer LittleDreamerTreasure;
	public SpriteRenderer DropTreasure;

	public GameObject TreasureRecieveFX;

	private TreasureModel treasure;

	public float deactivationDelay = 6f;

	public static DeliveryLittleDreamer Instance { get; private set; }

	void Awake()
	{
		// The orb is re-parented to the hand bone, so it follows the hand's animation.
		treasureOrbTransform.SetParent(handBone);
		treasureOrbTransform.localPosition = new Vector3(-0.1415f, 0.0542f, 0.055f);
		treasureOrbTransform.localRotation = Quaternion.identity;

		Instance = this;
	}

	void OnEnable()
	{
		// Every child is hidden whenever the object is enabled, until the appearance routine turns
		// them on.
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	public void OnTreasureDrop()
	{
		SFXManager.Instance.Play("LittleDreamerTreasureDrop", "LittleDreamer", 0.2f);

		LittleDreamerTreasure.gameObject.SetActive(false);
		DropTreasure.gameObject.SetActive(true);
		// When the drop animation finishes, OnTreasureDropComplete hides the dropped sprite and
		// publishes the stored treasure.
		DropTreasure.gameObject.AnimatePositionTo(new Vector3(0f, -0.9f, 0.02f), 0.75f, EaseMode.Out, EaseType.Sine, new Vector3(0f, -0.11f, 0.02f), 0f, false, OnTreasureDropComplete);

		TreasureRecieveFX.gameObject.SetActive(true);
	}

	private void OnTreasureDropComplete()
	{
		DropTreasure.gameObject.SetActive(false);
		GameContext.Instance.EventBus.OnShowTreasure.Publish(treasure);
	}

	public void OnDeliveryComplete()
	{
		StartCoroutine(LittleDreamerDeactivationRoutine());
	}

	/// <summary>
	/// Waits a fixed 3 seconds before hiding all children.
	/// </summary>
	IEnumerator LittleDreamerDeactivationRoutine()
	{
		yield return new WaitForSeconds(3f);

		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	public void BeginDropRoutine()
	{
		var t = GameContext.Instance.LastTreasure;
		ShowTreasure(t);

		// Start the show!
		StartCoroutine(LittleDreamerActivationRoutine());
	}

	/// <summary>
	/// Publishes OnShowTreasure with null after 1 second, then shows the figure 1 second later,
	/// holding the treasure with the drop sprite and effect hidden.
	/// </summary>
	IEnumerator LittleDreamerActivationRoutine()
	{
		yield return new WaitForSeconds(1f);

		GameContext.Instance.EventBus.OnShowTreasure.Publish(null);

		yield return new WaitForSeconds(1f);

		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}

		SFXManager.Instance.Play("LittleDreamerDelivery", "LittleDreamer");

		LittleDreamerTreasure.gameObject.SetActive(true);
		DropTreasure.gameObject.SetActive(false);

		TreasureRecieveFX.gameObject.SetActive(false);

	}

	void ShowTreasure(TreasureModel t)
	{
		Sprite sprite;
		bool spriteFound = GameContext.Instance.ViewAssets.TreasureSprites.TryGetValue(t.Id, out sprite);
		// If no sprite is found for the treasure's Id, both renderers keep the sprite they had
		// before.
		if (spriteFound)
		{
			LittleDreamerTreasure.sprite = sprite;
			DropTreasure.sprite = sprite;
		}

		GameContext.Instance.EventBus.OnMoodFocused.Publish(t.Mood);

		treasure = t;
	}
}
