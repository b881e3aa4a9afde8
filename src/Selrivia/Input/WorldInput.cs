/*
 * Turns screen taps, drags and pinches from InputManager into world actions. Each camera in
 * raycastCameras is raycast to find the hit object. Tap handlers then publish on the input bus,
 * select objects or move the camera, depending on the HUD mode, onboarding and active big bads.
 * Blocker events from the view bus are counted: the first blocker disables input and ends
 * forwarded drags, and removing the last one re-enables it. LimitTaps narrows taps to listed
 * target kinds, tried in list order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Selrivia.Input
{
	public class WorldInput : ViewBehaviour, InputGesture.TapListener, InputGesture.DragListener, InputGesture.DownListener, InputGesture.PinchListener
	{
		// horrific linear ramp length
		// assembled from adding shelf box sizes
		public float maxShelfDistanceFromMoon = 9.0f;

		/// <summary>
		/// Values for LimitTaps. LITTLEDREAMER, RALRATEC and GEMS have their own handlers, and
		/// every other value goes to HandleLimitedTileTap, which matches it against the hit tile's
		/// type.
		/// </summary>
		public enum TapLimitTypes
		{
			LITTLEDREAMER,
			RALRATEC,
			GEMS,
			GOO_TILE,
			PLANT_TILE,
			FRUIT_TILE,
			TREE_TILE,
			HIDESEEK_TILE,
			CHICKENPLANT_TILE,
			ULTIMATE_TILE,
			GROUND_TILE,
		}
		
		/// <summary>
		/// Tried in array order, and the first camera whose ray hits within its far clip plane
		/// wins, so order sets priority.
		/// </summary>
		public Camera[] raycastCameras;
		public LayerMask worldTileLayerMask;
		/// <summary>
		/// Used instead of worldTileLayerMask by the one-argument GetWorldObjectHit while the HUD
		/// is in HideSeek or Gems mode.
		/// </summary>
		public LayerMask hideSeekLayerMask;
		// assigned from tile
		public int worldTileLayer;
		public float doubleTapThreshold = 0.75f;
		
		/// <summary>
		/// Init sets this with no check for an existing instance, so the last one initialised is
		/// exposed.
		/// </summary>
		public static WorldInput Instance { get; private set; }

		/// <summary>
		/// Nesting counter for view-bus blockers. IsBlocked gates only pinch handling; taps and
		/// drags check inputEnabled, which the counter toggles only on its 0→1 and 1→0 transitions.
		/// </summary>
		private int blockerCount;
		private bool IsBlocked { get { return blockerCount > 0; } }
		
		/// <summary>
		/// While true, pinch updates do nothing and HandleTappedRalratec declines every tap.
		/// </summary>
		public bool PreventDeselect { get;set; }

		private bool inputEnabled = true;
		
		/// <summary>
		/// Pointer ids whose drag start reached dragFallback but whose end has not. OnDragEnd
		/// forwards only these, and DisableInput ends them all.
		/// </summary>
		private readonly HashSet<int> dragFallbackPointers = new HashSet<int>();
		public DragFallback dragFallback;
		
		protected override void Init()
		{
			Instance = this;
			
			_viewBus.OnAddInputBlocker.Subscribe(AddBlocker);
			_viewBus.OnRemoveInputBlocker.Subscribe(RemoveBlocker);
			
			// A single anchor object is reused and moved for every moon tap effect.
			moonTapAnchor = new GameObject("MoonTapAnchor");
		}

		private void OnEnable()
		{
			InputManager.AddTapListener(this);
			InputManager.AddDragListener(this);
			InputManager.AddDownListener(this);
			InputManager.AddPinchListener(this);
		}

		private void OnDisable()
		{
			InputManager.RemoveTapListener(this);
			InputManager.RemoveDragListener(this);
			InputManager.RemoveDownListener(this);
			InputManager.RemovePinchListener(this);
		}

		/// <summary>
		/// Minimum rate of change of finger separation, in input-position units per second, for a
		/// pinch to act.
		/// </summary>
		public float _pinchThreshold = 4.0f;
		private float lastPinchDistance;
		private float lastPinchTime;
		/// <summary>
		/// Set once a pinch has zoomed or deselected, so one gesture triggers at most one action.
		/// OnPinchEnd clears it.
		/// </summary>
		private bool blockPinchZoom;	

		public void OnPinchStart(Vector2 firstPinchPosition, Vector2 secondPinchPosition)
		{
			lastPinchDistance = Vector2.Distance(firstPinchPosition, secondPinchPosition);
			// Baseline for the first rate computed in OnPinchUpdate.
			lastPinchTime = Time.time;
		}
		
		public void OnPinchUpdate(Vector2 firstPinchPosition, Vector2 secondPinchPosition)
		{
			if (PreventDeselect)
			{
				return;
			}

			if(IsBlocked || blockPinchZoom || !GameContext.Instance.WorldModel.HasBeenOnboarded)
			{
				return;
			}
			
			var newDistance = Vector2.Distance(firstPinchPosition, secondPinchPosition);
			// Example: separation growing from 100 to 110 in 0.5 s gives 20 per second, above the
			// default 4, so the camera zooms in.
			var distanceChange = (newDistance - lastPinchDistance) / (Time.time - lastPinchTime);

			if(distanceChange > _pinchThreshold)
			{
				// The fingers' midpoint picks the tile to zoom towards; it is null when nothing is
				// hit.
				var position = (firstPinchPosition + secondPinchPosition) / 2;
				var tile = GetHitWorldTile(position);
				
				CameraManager.Instance.ZoomIn(tile, true);
				blockPinchZoom = true;
			}
			else if(distanceChange < -_pinchThreshold)
			{
				// Pinching in while locked on (outside hide-and-seek) deselects instead of zooming
				// out. A tree with unplanted treasures of its mood, or a hide-and-seek ralratec,
				// keeps the lock; blockPinchZoom then stays false, so later updates can try again.
				if(CameraManager.Instance.CurrentMode == CameraManager.Mode.LockedOn
					&& HeadsUpDisplay.Instance.CurrentMode != HeadsUpDisplay.Mode.HideSeek)
				{
					var tree = CameraManager.Instance.LockedOnObject as TreeTile;
					var ralratec = CameraManager.Instance.LockedOnObject as HideSeekRalratecTile;

					bool unplanted = (tree != null) && (GameContext.Instance.WorldModel.TreasureInventory.CountUnplantedTreasures(tree.Mood) > 0);

					if (!unplanted && ralratec == null)
					{
						SelectableController.Instance.Deselect();
						blockPinchZoom = true;
					}
				}
				else
				{
					CameraManager.Instance.ZoomOut();
					blockPinchZoom = true;
				}
			}
			
			// The baseline moves on every update that gets this far, so the rate compares
			// consecutive samples. The early returns skip this step, so after a blocked stretch
			// the rate is measured against the last sample taken before it.
			lastPinchDistance = newDistance;
			lastPinchTime = Time.time;
		}
		
		public void OnPinchEnd(Vector2 firstPinchPosition, Vector2 secondPinchPosition)
		{
			blockPinchZoom = false;
		}

		private void AddBlocker()
		{
			// Only the first of nested blockers disables input; later ones just add to the count.
			blockerCount++;
			
			if(blockerCount == 1)
			{
				DisableInput();
			}
		}
		
		private void RemoveBlocker()
		{
			blockerCount--;
			
			// Input returns only when every blocker has been removed.
			if(blockerCount == 0)
			{
				EnableInput();
			}
		}
		
		public void EnableInput()
		{
			inputEnabled = true;
		}

		public void DisableInput()
		{
			// Each forwarded drag is ended at Vector3.zero and the set is cleared. After
			// re-enabling, a late OnDragEnd for those pointers finds nothing and does not end them
			// twice.
			foreach (var dragFallbackPointer in dragFallbackPointers)
			{
				// Send DragEnd events to clean up dragging
				dragFallback.OnDragEnd(dragFallbackPointer, Vector3.zero);
			}
			dragFallbackPointers.Clear();
			
			inputEnabled = false;
		}

		private bool _limitTap = false;
		private TapLimitTypes[] _allowedTaps;
		/// <summary>
		/// The order of modes is priority order. An empty modes list with limit true makes every
		/// tap do nothing. Passing limit false restores normal routing but keeps the array.
		/// </summary>
		public void LimitTaps(bool limit, params TapLimitTypes[] modes)
		{
			this._limitTap = limit;
			this._allowedTaps = modes;
		}
		
		public void OnTap(int pointerId, Vector3 position)
		{
			if(!inputEnabled)
			{
				return;
			}
			
			// Taps are dropped while the camera is transitioning, so a tap never starts a lock-on
			// or zoom mid-move.
			if (CameraManager.Instance.Transitioning)
			{
				return;
			}
			
			if(_limitTap)
			{
				OnLimitedTap(position);
			}
			else
			{
				// LDC mode tries only the little dreamer. Otherwise the order is ralratec, then
				// tile; HideSeek mode stops there, and other modes go on to dreamer, then gem.
				// HandleTappedTile reports true for most tile hits, so a hit tile usually ends the
				// chain.
				if(HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.LDC)
				{
					HandleTappedLittleDreamer(position);
				}
				else if(HandleTappedRalratec(position))
				{
					// Intentional nothing here.
				}
				else if(HandleTappedTile(position))
				{
					// Intentional nothing here.
				}
				else if (HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.HideSeek)
				{
					return;
				} 
				else if(HandleTappedLittleDreamer(position))
				{
					// Intentional nothing here.
				}
				else if(HandleTapGem(position))
				{
					// Intentional nothing here.	
				}
			}
		}
		
		private void OnLimitedTap(Vector3 position)
		{
			if(_allowedTaps == null)
			{
				return;
			}
			
			// Each allowed type is tried in turn with its own raycast until one reports the tap
			// handled.
			for(int i = 0; i < _allowedTaps.Length; i ++)
			{
				TapLimitTypes allowedType = _allowedTaps[i];
				
				switch(allowedType)
				{
					case TapLimitTypes.LITTLEDREAMER:
						if(HandleTappedLittleDreamer(position))
						{
							return;
						}
						break;

					case TapLimitTypes.RALRATEC:
						if(HandleTappedRalratec(position))
						{
							return;
						}
						break;
					
					case TapLimitTypes.GEMS:
						if(HandleTapGem(position))
						{
							return;
						}
						break;


					default:
						if(HandleLimitedTileTap(allowedType, position))
						{
							return;	
						}
						break;
				}
			}	
		}
		
		/// <summary>
		/// ULTIMATE_TILE and GROUND_TILE act but still return false, so later entries in the
		/// allowed list are also tried for the same tap.
		/// </summary>
		private bool HandleLimitedTileTap(TapLimitTypes allowedType, Vector3 position)
		{
			Tile tile = GetHitWorldTile(position);
			
			if(tile == null)
			{
				return false;
			}

			switch(allowedType)
			{
				case TapLimitTypes.HIDESEEK_TILE:
					if(tile is HideSeekTile && ((HideSeekTile)tile).IsActive)
					{
						_inputBus.OnHideSeekTapped.PublishIfValid(tile.TileModel as HideSeekModel);
						return true;
					}
					break;
				
				case TapLimitTypes.CHICKENPLANT_TILE:
					if(tile is ChickenPlantTile)
					{
						// Selects the chicken plant only when it is not already the selection, but
						// publishes the tap every time.
						if (!SelectableController.Instance.Is<ChickenPlantTile>())
						{
							SelectableController.Instance.SelectObject(tile as ChickenPlantTile);
						}
						_inputBus.OnChickenPlantTapped.Publish();
						return true;
					}
					break;
					
				case TapLimitTypes.ULTIMATE_TILE:
					if (tile is UltimateTile)
					{
						SelectableController.Instance.SelectObject(tile as UltimateTile);
					}
					break;
					
				case TapLimitTypes.TREE_TILE:
					if(tile is TreeTile)
					{
						return LockOnToTree(tile as TreeTile);
					}
					break;
					
				case TapLimitTypes.PLANT_TILE:
					if(tile is PlantTile)
					{
						_inputBus.OnPlantTapped.PublishIfValid(tile.TileModel as PlantModel);				
						return true;
					}
					break;
					
				case TapLimitTypes.FRUIT_TILE:
					if(tile is FruitTile)
					{
						_inputBus.OnHarvestFruit.PublishIfValid(tile.TileModel as FruitModel);				
						return true;
					}
					break;
					
				case TapLimitTypes.GOO_TILE:
					if(tile is GooPuddleTile)
					{
						_inputBus.OnCollectGoo.Publish(tile.TileModel as GooPuddleModel);
						return true;	
					}
					break;
					
				case TapLimitTypes.GROUND_TILE:
					if (tile is GroundTile)
					{
						if (CameraManager.Instance.CurrentMode == CameraManager.Mode.ZoomedOut)
						{
							CameraManager.Instance.ZoomIn(tile, true);
						}
						else
						{
							// Spawn particles (in place of stars)
							SpawnMoonTapEffect(position, tile.transform.rotation);
						}
					}
					break;
			}

			return false;
		}

		private bool HandleTapGem(Vector3 position)
		{
			RaycastHit hit = GetWorldObjectHit(position);
			
			if(hit.collider != null)
			{
				// GetComponent on the collider itself means the GemToken must sit on the
				// collider's own GameObject, not a parent.
				GemToken gemToken = hit.collider.GetComponent<GemToken>();
				
				if(gemToken != null)
				{
					gemToken.OnTapped();
					return true;
				}
			}
			
			return false;
		}

	    private bool HandleTappedConstellation(Vector3 position)
	    {
	        ConstellationMap constellation = GetHitWorldComponent<ConstellationMap>(position, LayerMask.NameToLayer("LittleDreamer2"));

	        if (constellation == null)
	        {
	            return false;
	        }

	        Debug.Log("Constellation: " + constellation.Info.name + " tapped");

	        return true;
	    }

		/// <summary>
		/// Returns true for any hit tile, except trees (LockOnToTree's result or refusal in busy
		/// HUD modes) and chicken plants while big bads exist. Before onboarding only goo, plant,
		/// fruit and tree tiles react.
		/// </summary>
		private bool HandleTappedTile(Vector3 position)
		{
			Tile tile = GetHitWorldTile(position);
			
			if(tile != null)
			{
				bool onboarded = GameContext.Instance.WorldModel.HasBeenOnboarded;
				
				if(!onboarded)
				{
					if(tile is GooPuddleTile)
					{
						_inputBus.OnCollectGoo.Publish(tile.TileModel as GooPuddleModel);
					}
					else if(tile is PlantTile)
					{
						_inputBus.OnPlantTapped.PublishIfValid(tile.TileModel as PlantModel);
					}
					else if(tile is FruitTile)
					{
						_inputBus.OnHarvestFruit.PublishIfValid(tile.TileModel as FruitModel);
					}
					else if(tile is TreeTile)
					{
						if (HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.GooTapping
							|| HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.FruitCollecting
							|| HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.GooSpending)
						{
							return false;
						}
						else
						{
							return LockOnToTree(tile as TreeTile);
						}
					}
				}
				else
				{
					if(tile is GooPuddleTile)
					{
						_inputBus.OnCollectGoo.Publish(tile.TileModel as GooPuddleModel);
					}
					else if(tile is HideSeekTile && ((HideSeekTile)tile).IsActive)
					{
						_inputBus.OnHideSeekTapped.PublishIfValid(tile.TileModel as HideSeekModel);
					}
					else if(tile is PlantTile)
					{
						_inputBus.OnPlantTapped.PublishIfValid(tile.TileModel as PlantModel);
					}
					else if(tile is FruitTile)
					{
						_inputBus.OnHarvestFruit.PublishIfValid(tile.TileModel as FruitModel);
					}
					else if(tile is ChickenPlantTile)
					{
						// While any big bad is active, chicken plant taps are refused so the tap
						// falls through to later handlers.
						if (_worldModel.BigBads.Count > 0)
						{
							return false;
						}
						else if(!ItemsTray.Instance.IsArrowShowing)
						{
							SelectableController.Instance.SelectObject(tile as ChickenPlantTile);
						}
						_inputBus.OnChickenPlantTapped.Publish();
					}
					else if(tile is TreeTile)
					{
						return LockOnToTree(tile as TreeTile);
					}
					else if(tile is UltimateTile &&
					        _worldModel.BigBads.Count == 0 &&
					        !ItemsTray.Instance.IsArrowShowing)
					{
						SelectableController.Instance.SelectObject(tile as UltimateTile);
					}
					else if (tile is GroundTile)
					{
						if (CameraManager.Instance.CurrentMode == CameraManager.Mode.ZoomedOut)
						{
							CameraManager.Instance.ZoomIn(tile, true);
						}
						else
						{
							// Spawn particles (in place of stars)
							SpawnMoonTapEffect(position, tile.transform.rotation);
						}
					}
				}
				
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Before onboarding, a tree responds only while a big bad exists, and any big bad must
		/// target this tree's mood. A tap on the tree already locked on publishes a defend event
		/// for the big bad targeting it (null if none); otherwise the tree is selected.
		/// </summary>
		private bool LockOnToTree(TreeTile treeTile)
		{
			if(!_worldModel.HasBeenOnboarded && _worldModel.BigBads.Count == 0)
			{
				return false;
			}
			else if(_worldModel.BigBads.Count > 0)
			{
				if (!_worldModel.BigBads.Any((b) => b.TargetMoodGarden.Mood == treeTile.Mood))
				{
					return false;
				}
			}
			
			if(CameraManager.Instance.Transitioning || ItemsTray.Instance.IsArrowShowing)
			{
				return false;
			}

			var bigbad = _worldModel.BigBads.Find((bb) => bb.TargetMoodGarden.Tree == treeTile.TileModel);
			if(CameraManager.Instance.LockedOnObject == treeTile)
			{
				_inputBus.OnDefendAgainstBigBad.PublishIfValid(bigbad);
			}
			else
			{
				SelectableController.Instance.SelectObject(treeTile);
			}
			return true;
		}
		
		
		private bool HandleTappedLittleDreamer(Vector3 position)
		{
			if(HitLittleDreamer(position))
			{
				// While locked on, this returns false so OnTap's chain goes on to gems.
				if(CameraManager.Instance.CurrentMode != CameraManager.Mode.LockedOn)
				{
					CameraManager.Instance.StopTracking();

					_inputBus.OnLittleDreamerTapped.Publish();
					
					return true;
				}
				else
				{
					return false;
				}
			}
			
			return false;
		}
		
		private bool HandleTappedRalratec(Vector3 position)
		{
			// These HUD modes and PreventDeselect make ralratec taps fall through to the tile
			// handler.
			bool blocked = (HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.GooTapping 
			|| HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.FruitCollecting
			|| HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.GooSpending 
			|| PreventDeselect);
			if (blocked)
			{
				return false;
			}

			RalratecActor ralratec = GetHitWorldRalratec(position);
			if(ralratec && !CameraManager.Instance.Transitioning && _worldModel.BigBads.Count == 0 && !ItemsTray.Instance.IsArrowShowing)
			{
				ralratec.RotateUntilFree();

				SelectableController.Instance.SelectObject(ralratec);

				float lockOnDuration = CameraManager.Instance.LockOn(ralratec, ralratec.ShowMeter);

				// Example: a lock-on of 1.5 s with a transition time of 0.5 s passes 1.0 to the
				// HUD mode change.
				HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.RalratecFeeding, lockOnDuration - GameContext.Instance.Constants.HUDTransitionTime, true);
				
				_inputBus.OnTapRalratec.Publish(ralratec.RalratecModel);
				
				return true;
			}

			return false;
		}
		
		private RalratecActor GetHitWorldRalratec(Vector3 position)
		{
			RaycastHit hit = GetWorldObjectHit(position);
			
			if(hit.collider != null)
			{
				return hit.transform.GetComponent<RalratecActor>();
			}
			
			return null;
		}
		
		private bool HitLittleDreamer(Vector3 position)
		{
			RaycastHit hit = GetWorldObjectHit(position);
			
			if(hit.collider != null)
			{
				// GetComponentInParent lets colliders on child objects of the dreamer count as
				// hits.
				return hit.transform.GetComponentInParent<LittleDreamerActor>() != null;
			}
			
			return false;
		}
		
		private T GetHitWorldComponent<T>(Vector3 position, int layerMask)
		{
			T val = default(T);
			
			RaycastHit hit = GetWorldObjectHit(position, layerMask);
			
			if(hit.collider != null)
			{
				val = hit.transform.GetComponent<T>();
			}
			
			return val;
		}
		
		private Tile GetHitWorldTile(Vector3 position)
		{
			RaycastHit hit = GetWorldObjectHit(position);
			
			if(hit.collider != null)
			{
				// Searching parents lets a tile's child colliders resolve to the tile.
				return hit.transform.GetComponentInParent<Tile>();
			}
			
			return null;
		}
		
		public void OnDown(int pointerId, Vector3 position)
		{
			// Down events reach dragFallback even while input is disabled.
			dragFallback.OnDown(pointerId, position);
		}

		public void OnDragStart(int pointerId, Vector3 position)
		{				
			if(!inputEnabled)
			{
				return;
			}
			
			NotifyDragFallbackStart(pointerId, position);
		}

		public void OnDragUpdate(int pointerId, Vector3 position, Vector3 delta)
		{
			if(!inputEnabled)
			{
				return;
			}
			
			// Updates are forwarded for any pointer, including ones whose start was not recorded
			// in dragFallbackPointers.
			dragFallback.OnDragUpdate(pointerId, position, delta);
		}

		public void OnDragEnd(int pointerId, Vector3 position)
		{
			if(!inputEnabled)
			{
				return;
			}
			
			if (dragFallbackPointers.Remove(pointerId))
			{
				dragFallback.OnDragEnd(pointerId, position);
			}
		}
		
		private void NotifyDragFallbackStart(int pointerId, Vector3 position)
		{
			dragFallbackPointers.Add(pointerId);
			dragFallback.OnDragStart(pointerId, position);
		}
		
		private RaycastHit GetRaycastHit(Vector3 position, int layerMask)
		{
			// On a miss the returned hit has a null collider, which every caller checks.
			RaycastHit hit = new RaycastHit();
			
			for (int i = 0; i < raycastCameras.Length; ++i)
			{
				Ray ray = raycastCameras[i].ScreenPointToRay(position);
				if (Physics.Raycast(ray, out hit, raycastCameras[i].farClipPlane, layerMask))
				{
					return hit;
				}
			}
			
			return hit;
		}
		
		private RaycastHit GetWorldObjectHit(Vector3 position)
		{
			var layerMask = (HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.HideSeek || HeadsUpDisplay.Instance.CurrentMode == HeadsUpDisplay.Mode.Gems)
				? hideSeekLayerMask
					: worldTileLayerMask;

			return GetRaycastHit(position, layerMask);
		}
		
		/// <summary>
		/// Explicit-mask overload, used by GetHitWorldComponent regardless of HUD mode.
		/// </summary>
		private RaycastHit GetWorldObjectHit(Vector3 position, int layerMask)
		{
			return GetRaycastHit(position, layerMask);
		}

		// For use in moon world, where stars don't exist
		private void SpawnMoonTapEffect(Vector3 position, Quaternion rotation)
		{
			// A second raycast supplies the surface point. Subscribers receive the shared anchor
			// transform, which moves again on the next moon tap.
			var hit = GetWorldObjectHit(position);
			if (hit.collider != null)
			{
				var moonAnchor = moonTapAnchor.transform;
				moonAnchor.position = hit.point;
				moonAnchor.rotation = rotation;
				
				_viewBus.OnTapPosition.Publish(moonAnchor);
			}
		}

		private GameObject moonTapAnchor; // Faux star object position for moon world
	}
}
