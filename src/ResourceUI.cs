using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base of the tray items. A press on an item the player holds any of picks its icon up, a drag
/// carries it over the world, and the release drops it on what lies under the pointer: a
/// Ralratec, the chicken plant, an epic marker or any other tile. Each subclass accepts the drops
/// it understands; a refused drop sends the icon back to its slot in the tray.
/// </summary>
public class ResourceUI : ViewBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	/// <summary>
	/// The icon that follows the pointer and returns to its slot.
	/// </summary>
	[SerializeField]
	private RectTransform _dragIcon;
	[SerializeField]
	private Text _amountText;
	[SerializeField]
	private float _returnTime = 0.25f;
	/// <summary>
	/// How far the item swells when a resource from the world reaches it.
	/// </summary>
	[SerializeField]
	private float _gainPunchScale = 1.3f;

	protected bool _isTrackingPointer;

	private int _amount;
	private Vector3 _restScale;
	private bool _enabledHandled;

	protected override void Init()
	{
		_restScale = transform.localScale;
	}

	void OnEnable()
	{
		HandleEnabledOnce();
	}

	/// <summary>
	/// A subclass with its own OnEnable hides the one above, so the first frame shown catches it.
	/// </summary>
	void LateUpdate()
	{
		HandleEnabledOnce();
	}

	void HandleEnabledOnce()
	{
		if (!_enabledHandled && _context != null)
		{
			_enabledHandled = true;
			HandleEnabled();
		}
	}

	void OnDisable()
	{
		if (_enabledHandled)
		{
			_enabledHandled = false;
			// An item switched off mid-drag is dropped back into its slot.
			if (_isTrackingPointer)
			{
				_isTrackingPointer = false;
				_dragIcon.anchoredPosition = Vector2.zero;
			}
			HandleDisabled();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (_context == null || _dragIcon == null || _amount <= 0 || _isTrackingPointer)
		{
			return;
		}

		_isTrackingPointer = true;
		HandlePointerDown();
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!_isTrackingPointer)
		{
			return;
		}

		Canvas canvas = GetComponentInParent<Canvas>();
		float scale = canvas != null ? canvas.scaleFactor : 1f;
		_dragIcon.anchoredPosition += eventData.delta / scale;

		HandleDrag(eventData.position, eventData.delta);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (!_isTrackingPointer)
		{
			return;
		}

		_isTrackingPointer = false;
		HandlePointerUp();

		if (DropAt(eventData.position))
		{
			// The drop used the item; the slot shows the next one at rest.
			_dragIcon.anchoredPosition = Vector2.zero;
		}
		else
		{
			ReturnToTray();
		}
	}

	/// <summary>
	/// Offers the drop to what lies under the pointer, creature before tile as in WorldInput.
	/// The chicken plant and epic markers are tiles too, so they fall back to HandleUpOnTile.
	/// </summary>
	bool DropAt(Vector2 screenPosition)
	{
		RaycastHit hit;
		if (!RaycastWorld(screenPosition, out hit))
		{
			return false;
		}

		RalratecActor ralratec = hit.transform.GetComponentInParent<RalratecActor>();
		if (ralratec != null)
		{
			return HandleUpOnRalratec(ralratec);
		}

		Tile tile = hit.transform.GetComponentInParent<Tile>();
		if (tile == null)
		{
			return false;
		}

		if (tile is ChickenPlantTile && HandleUpOnChickenPlant(tile as ChickenPlantTile))
		{
			return true;
		}

		if (tile is UltimateTile && HandleUpOnEpicMarker(tile as UltimateTile))
		{
			return true;
		}

		return HandleUpOnTile(tile);
	}

	bool RaycastWorld(Vector2 screenPosition, out RaycastHit hit)
	{
		Camera camera = Camera.main;
		return Physics.Raycast(camera.ScreenPointToRay(screenPosition), out hit, camera.farClipPlane);
	}

	/// <summary>
	/// The tile under a screen point, found from any collider inside it.
	/// </summary>
	protected Tile GetHitWorldTile(Vector2 screenPosition)
	{
		RaycastHit hit;
		if (RaycastWorld(screenPosition, out hit))
		{
			return hit.transform.GetComponentInParent<Tile>();
		}
		return null;
	}

	/// <summary>
	/// Ends any drag and glides the icon back into its slot.
	/// </summary>
	protected void ReturnToTray()
	{
		_isTrackingPointer = false;
		if (_dragIcon != null)
		{
			_dragIcon.gameObject.AnimateUIPositionTo(Vector2.zero, _returnTime, EaseMode.Out, EaseType.Quadratic);
		}
		OnItemReturning();
	}

	/// <summary>
	/// A resource picked up in the world has reached the tray: the item swells and settles.
	/// </summary>
	protected void OnGainedResourceInWorldSpace(Transform source)
	{
		gameObject.AnimateScaleTo(_restScale, 0.4f, EaseMode.Out, EaseType.OverAndBack, _restScale * _gainPunchScale);
	}

	/// <summary>
	/// Records the amount held, which decides whether the item can be picked up, and shows it.
	/// </summary>
	protected virtual void OnResourceAmountChanged(int amountDifference, int currentAmount)
	{
		_amount = currentAmount;
		if (_amountText != null)
		{
			_amountText.text = currentAmount.ToString();
		}
	}

	protected virtual void HandleEnabled()
	{
	}

	protected virtual void HandleDisabled()
	{
	}

	protected virtual void HandlePointerDown()
	{
	}

	protected virtual void HandleDrag(Vector2 pointerPosition, Vector2 delta)
	{
	}

	protected virtual void HandlePointerUp()
	{
	}

	protected virtual bool HandleUpOnTile(Tile hitTile)
	{
		return false;
	}

	protected virtual bool HandleUpOnRalratec(RalratecActor ralratec)
	{
		return false;
	}

	protected virtual bool HandleUpOnChickenPlant(ChickenPlantTile chickenPlant)
	{
		return false;
	}

	protected virtual bool HandleUpOnEpicMarker(UltimateTile ultimate)
	{
		return false;
	}

	/// <summary>
	/// Runs as the icon heads back to the tray.
	/// </summary>
	protected virtual void OnItemReturning()
	{
	}
}
