using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Fabric;
using HutongGames.PlayMaker;
using Selrivia.Input;

/// <summary>
/// Ralratec actor.
/// </summary>
public class RalratecActor : ViewBehaviour, RalratecStateMachineCallbacks, Selectable
{

	#region stuff

    public enum TrackingObject { None, Fruit, Other };

	[SerializeField]
	private PlayMakerFSM _stateMachine;

	[SerializeField]
	private Decorations _decorationsMap;

	[SerializeField]
	private RalratecRenderer _ralratecRenderer;
	[SerializeField]
	private RalratecMeter _meter;


	//Bone transforms
	[SerializeField]
	private Transform _leftEarBone;

	[SerializeField]
	private Transform _headBone;

	[SerializeField]
    private Transform _focus;
	[SerializeField]
	private Transform _dropContainer;
    [SerializeField]
    private GameObject _indicator;
    [SerializeField]
    private GameObject _forward;
    [SerializeField]
    private LayerMask _worldTileLayerMask;
    [SerializeField]
    private RalratecEatingParticles _eatingParticles;

	[SerializeField]
	private GameObject _hiddenEffectPrefab;

	[SerializeField]
	private GameObject _happyEffectPrefab;

	//Navigation
	[SerializeField]
	[Range(0, 100)]
	public float _headMovementAmount = 30;

	[SerializeField]
	[Range(0, 100)]
	public float _maxHeadMovementSpeed = 10;

	[SerializeField]
	private float _maxWalkRadius = 5f;

	private float _showHidingHint = 10f;
	private float _forceHidingZoom = 30f;


	public float maxRotationSpeed = 180;

    public float minLookForFruitDistance = 7;
    public float minJumpFrotFruitDistance = 3;
    public float cameraToHeldObjectDistance = 5;

	private Transform _outfitContainer;

	#endregion

	#region Member Variables

	private RalratecModel _ralratecModel;

	/// <summary>
	/// If actor is following current position of mouse/fruit
	/// </summary>
	private bool _trackingFinger = false;

	/// <summary>
	/// Is head interpolating to target rotation
	/// </summary>
	private bool _headIsLooking = false;
	private Quaternion _headTargetRotation;
	private Quaternion _previousHeadRotation;

	/// <summary>
	/// The target position to looking to
	/// </summary>
	private Vector3 _trackingPositionWorldSpace = Vector3.zero;
	
	private GameObject _fruitModel;

	private HintUIRalratecLogic _hintLogic;


	private int _hideseekPathSearchAttempts = 0;
	AStar _aStar;
	bool _isPathFinding = false;
	List<Vector3> _currentPath = new List<Vector3>();
	BezierPath _bezierPath = new BezierPath();
	HashSet<GroundModel> _groundOccupiedByHemkas;

	/// <summary>
	/// Used for debugging pathfinding sometimes
	/// </summary>
	GroundTile _debugFailedPathTarget = null;

	GameObject _hiddenEffect;
	GameObject _happyEffect;
	float _hidingTime = 0;
	float _chewTime = 0;

	bool _seeking = false;
	bool _hiding = false;
	bool _hasShownHint = false;
	bool _hasZoomed = false;
	bool _dropped = false;

	bool _canChew = true;
	float _chewCooldown = 1.3f;
	#endregion


	#region Public Methods

	public RalratecModel RalratecModel { get { return _ralratecModel; } set { _ralratecModel = value; } }
	public Mood Mood { get { return RalratecModel.Mood; } }
	public float CameraDistance { get { return GameContext.Instance.Constants.RalratecDistance; } }
	public float CameraAngle { get { return GameContext.Instance.Constants.RalratecAngle; } }
	public RalratecMeter Meter { get { return _meter; } }
	public string OutfitID { get { return _ralratecModel.OutfitID; } }

	public Transform FocusTarget { get { return _focus; } }

	public SphereCollider Collider { get { return GetComponent<SphereCollider>(); }}

	public Transform LeftEar { get { return _leftEarBone; } }

    #endregion
    /// <summary>
    /// using this function to refit the ralratec animator with root motion issue
    /// </summary>
    public void Rebind()
    {
        _ralratecRenderer.animator.Rebind();
    }

    protected override void Init()
	{
		_eventBus.OnHideAndSeekStart.Subscribe(StartHideAndSeek);
		_eventBus.OnRalratecMeterChange.Subscribe(OnMeterChange);
		_eventBus.OnRalratecSetHideSeek.Subscribe(SetRalratecAsSelected);

        _eventBus.OnRalratecDailyReward.Subscribe(GiveDailyReward);

		_viewBus.OnResourceUITreasurePointerDown.Subscribe((TreasureModel _) => StartTrackingFinger(TrackingObject.Other));
		_viewBus.OnResourceUITreasurePointerUp.Subscribe((TreasureModel _) => StopTrackingFinger());
		_viewBus.OnResourceUITreasureDrag.Subscribe(SetTrackingPosition);
		_viewBus.OnGrewTreeFromTreasure.Subscribe((TreeTile t, TreasureModel u) => CelebrateTreeGrown(t));
		_viewBus.OnResourceUIFruitPointerDown.Subscribe((FruitModel _) => StartTrackingFinger(TrackingObject.Fruit));
		_viewBus.OnResourceUIFruitPointerUp.Subscribe((FruitModel _) => StopTrackingFinger());
		_viewBus.OnResourceUIFruitDrag.Subscribe(SetTrackingPosition);

		_ralratecRenderer.SetMood(Mood);
		_eatingParticles.SetMood(Mood);

		_stateMachine.FsmVariables.GetFsmEnum("Mood").Value = Mood;

		if (_ralratecModel.LogicData == null)
			_ralratecModel.LogicData = new HintUIRalratecLogic.RalratecLogicData();
		_hintLogic = new HintUIRalratecLogic(_viewBus, Mood, _leftEarBone, _meter.HappyPercent, _ralratecModel.LogicData);

		CreateOutfit ();


        _debugFailedPathTarget = null;

		// The ralratec starts 5 units up so Drop can animate it falling to the ground.
		_dropContainer.transform.localPosition = new Vector3 (0f, 5f, 0f);

        _canChew = true;
    }

	/// <summary>
	/// Drop the ralratec into the world
	/// </summary>
	public void Drop(bool animate) {
		if (animate) {
			SFXManager.Instance.Play(
				"RalratecDrop",
				"Ralratec",
				0.25f
			);
            
            // The ralratec falls in 0.5 seconds, squashes to half height, then springs back. Only
            // after that is it marked as dropped and allowed to walk away.
            _dropContainer.gameObject.AnimatePositionTo(new Vector3(0f, 0f, 0f), 0.5f, EaseMode.In, EaseType.Quadratic, new Vector3(0f,5f,0), 0f, false,() => {
				_dropContainer.gameObject.AnimateScaleTo(new Vector3(1, 0.5f, 1), 0.15f, EaseMode.Out, EaseType.Quadratic, null, 0f, () => {
					_dropContainer.gameObject.AnimateScaleTo(new Vector3(1, 1f, 1), 0.15f, EaseMode.Out, EaseType.Quadratic, null, 0f, () => {
						StartCoroutine(DelayedCheer());
                        _dropped = true;
                    });
				});
			});
		} else {
			_dropContainer.transform.localPosition = new Vector3(0f, 0f, 0f);
            _dropped = true;
        }
	}

	public IEnumerator DelayedCheer() {
		yield return new WaitForSeconds(1f);
        Rebind();
		_stateMachine.FsmVariables.GetFsmBool("Cheer").Value = true;
		_stateMachine.SendEvent("Cheer");
	}

    public bool CanWalkAway()
    {
        return _dropped;
    }
    
	#region Pathfinding

	void OnDisable()
	{
		/// Clear the path on object disabled because it will kick off events
		_currentPath.Clear();
	}

	public void SetupPathfinding(HashSet<GroundModel> groundOccupiedByHemkas) {
		_groundOccupiedByHemkas = groundOccupiedByHemkas;
		_aStar = new AStar(_groundOccupiedByHemkas);
	}


	public void RotateUntilFree() {
		float rotate = 10f;
		float totalrotated = 0f;

		// Turn in 10 degree steps about the surface normal, which is the position's direction from
		// the world origin, until the forward ray is clear. It stops after one full turn, so a
		// ralratec boxed in on every side keeps its last heading.
		while (IsBlocked() && totalrotated < 360f) {
			transform.Rotate(transform.position.normalized, rotate);
			totalrotated += rotate;
		}
	}

    public bool IsBlocked()
    {
        RaycastHit hit;
        // The forward vector is derived from the focus transform, so the 2 unit ray follows
        // wherever the focus bone points rather than the root's forward.
        Vector3 forward = _focus.transform.TransformPoint(Vector3.forward) - _focus.transform.position;
        Ray ray = new Ray(_focus.transform.position, forward);
        return Physics.Raycast(ray, out hit, 2f, _worldTileLayerMask);
    }

    private void LateUpdate()
    {
        bool blocked = IsBlocked();

        if (_indicator != null) {
            _indicator.gameObject.SetActive(blocked);
        }

        if(_forward != null) {
            _forward.transform.position = _focus.transform.TransformPoint(Vector3.forward);
        }

		// While no finger is tracked, the target becomes the animated pose, so the head eases back
		// to the animation after tracking stops.
		if (!_trackingFinger) 
			_headTargetRotation = _headBone.localRotation;

		if (_headIsLooking) {
			// Rotates from last frame's stored rotation, not the animator's pose for this frame.
			// This keeps the head's motion continuous, at most _maxHeadMovementSpeed degrees per
			// frame, which makes the speed depend on frame rate.
			_headBone.localRotation = Quaternion.RotateTowards(_previousHeadRotation, _headTargetRotation, _maxHeadMovementSpeed);
			// Looking ends only once tracking has stopped and the head exactly matches the
			// animated pose.
			if (!_trackingFinger && _headBone.localRotation == _headTargetRotation) {
				_headIsLooking = false;
			}
		}
		
		_previousHeadRotation = _headBone.localRotation;

		if (_seeking) {
			OutofView();
		}

		if (_hiding) {
			_hidingTime += Time.deltaTime;

			// A hint effect appears once after 10 seconds of hiding.
			if (!_hasShownHint && _hidingTime > _showHidingHint) {
				_hasShownHint = true;
				RemoveHiddenHintEffect();
				_hiddenEffect = GameObject.Instantiate(_hiddenEffectPrefab);
				_hiddenEffect.transform.SetParent(transform, false);
			}

			// The forced camera zoom happens only once, after 30 seconds, and only before the
			// first treasure hunt is finished. It is skipped while the gems HUD is open.
			if (!GameContext.Instance.WorldModel.HasTreasureHunted && !_hasZoomed && _hidingTime > _forceHidingZoom && HeadsUpDisplay.Instance.CurrentMode != HeadsUpDisplay.Mode.Gems) {
				_hasZoomed = true;

				CameraManager.Instance.ZoomIn(transform, false, () => { 
					OnboardingManager.Instance.ShowText ("onboarding_treasure_2_hint", OnboardingManager.Placement.Left, () => {
						OnboardingManager.Instance.HideAllText ();
					});
				} );
			}


		}


		// In locked camera mode only the selected ralratec updates its hints. Otherwise every ralratec
		// updates.
		if (CameraManager.Instance.CurrentMode == CameraManager.Mode.LockedOn) {
			if (SelectableController.Instance.Is<RalratecActor>() && SelectableController.Instance.GetSelected<RalratecActor>() == this)
				_hintLogic.Update();
		}
		else 
			_hintLogic.Update();
		

        // The chew cooldown of 1.3 seconds starts in OnFeedRalratec. CanChew stays false until it has
        // passed.
        if (!_canChew) {
            _chewTime += Time.deltaTime;
            if (_chewTime > _chewCooldown) {
                _canChew = true;
            }
        }

    }


    #region Interaction
    /// <summary>
    /// Called when Ralratec should be happy
    /// </summary>
    /// <param name="amount">The amount of happiness to reward.</param>
    public void GiveHappyness(int amount)
	{
		this.GiveHappynessAndCheckForFullBar(amount);
	}

	public void StartHappyEffect(HintUILogic.HintType type) {
		if (_hintLogic.FullFillRequest(type)) {
			SFXManager.Instance.Play(
				"RalratecHearts",
				"Ralratec"
			);
			if (_happyEffect != null) {
				_happyEffect.GetComponentInChildren<ParticleSystem>().Play();
			} else {
				_happyEffect = GameObject.Instantiate(_happyEffectPrefab);
				_happyEffect.transform.SetParent(transform, false);
			}
		}
	}

	/// <summary>
	/// can call this function directly to kill the particle ebject
	/// </summary>
	public void RemoveHappyEffect() {
		if (_happyEffect == null)
			return;
		_happyEffect.GetComponentInChildren<ParticleSystem>().Stop();
	}

    public void PanelMode(bool value) { 
        if (value)
            _stateMachine.SendEvent("Pannel");
        else
            _stateMachine.SendEvent("InterruptPannel");
    }

    public void StartPetAnimation(string area) { 

        _stateMachine.FsmVariables.GetFsmString("PetArea").Value = area;
        _stateMachine.SendEvent("Petting");
    }

    public void InterruptPetAnimation() {
        _stateMachine.SendEvent("InterruptPetting");
    }

    public RalratecActor GetRalratecActor()
	{
        return this;
	}

	public Animator GetAnimator() {
		return _ralratecRenderer.animator;
	}


	/// <summary>
	/// Give point for petting Ralratec
	/// </summary>
	public void GivePetReward()
	{
		_worldModel.RegisterRalratecPet();

		if (_hintLogic.FullFillRequest(HintUILogic.HintType.PET)) {
			_stateMachine.FsmVariables.GetFsmBool("Cheer").Value = true;
			GiveHappynessAndCheckForFullBar(_constants.RalratecRequestPetPoints);
			_hintLogic.FullFilledRequest(HintUILogic.HintType.PET);
		} else {
			GiveHappynessAndCheckForFullBar(_constants.RalratecPetPoints);
		}

	}


	/// <summary>
	/// Give point for talking to Ralratec
	/// </summary>
	public void GiveTalkReward()
	{
		if (_hintLogic.FullFillRequest(HintUILogic.HintType.AUDIO)) {
			_stateMachine.FsmVariables.GetFsmBool("Cheer").Value = true;
			_stateMachine.SendEvent("Cheer");
			GiveHappynessAndCheckForFullBar(_constants.RalratecRequestTalkPoints);
			_hintLogic.FullFilledRequest(HintUILogic.HintType.AUDIO);
		}
	}

	#endregion

	#region hideseek

	public void FoundHideSeekPath()
	{
        // The next hunt time is stored in UTC, one day from now.
        _ralratecModel.LastPlayedHideSeek = DateTime.Now.AddDays(1).ToUniversalTime();
        ResetController.RalratecReady(false, Mood);
        Meter.Close();
		HeadsUpDisplay.Instance.SetMode (HeadsUpDisplay.Mode.HideSeek, GameContext.Instance.Constants.HUDTransitionTime);
		if (!_worldModel.HasTreasureHunted) {
			HeadsUpDisplay.Instance.HideElement ("BackButton(Clone)");
		}
		SFXManager.Instance.Play(
			"TreasureHuntRalratecRun",
			"TreasureHunt"
		);
		_seeking = true;
	}

	public void FailedHideSeekPath()
	{
		//retry
		Debug.Log("Failure to find hideseek path");
		// Three retries at most, giving four searches in total. The counter resets in
		// StartHideAndSeek.
		if (_hideseekPathSearchAttempts < 3)
		{
			_hideseekPathSearchAttempts++;
			_stateMachine.SendEvent("Interrupt");
			_stateMachine.SendEvent("RalratecHunt");
		}
		else
		{
			Debug.LogWarning("Failed to find hide seek path " + _hideseekPathSearchAttempts + " not trying again");
			CancelHideAndSeek();
		}
	}

	public Vector3 LastPositionInWaypoints() {
		if (_currentPath.Count > 0)
			return _currentPath[_currentPath.Count-1];
		return Vector3.zero;
	}

	public void HideReward(Vector3 position)
    {
        GroundTile groundTile = GetGroundTileFromPosition(position, false);

        HideSeekRalratecTile ralratecEggView = _viewAssets.TileMap.SpawnTile("HideSeekRalratecModel") as HideSeekRalratecTile;
        if (ralratecEggView == null)
        {
            Debug.LogWarning("Warning: Unable to get prefab from TileMap");
            return;
        }

        ralratecEggView.Actor = this;
        ralratecEggView.RalratecColor = MoodColors.GetLEDColor(Mood);
        // The egg tile is registered as the ground's child so TileIsOccupied treats the tile as
        // taken.
        ralratecEggView.TileModel = new HideSeekModel(Mood, groundTile.Ground, ralratecEggView);
        
        ralratecEggView.SetParentObject(groundTile.GetObjectAnchor());

        groundTile.Ground.Child = ralratecEggView.TileModel;

		// Teleport before the collider is disabled. Teleporting also rebuilds the occupied set
		// around the new tile.
		TeleportToPosition (position);
		Collider.enabled = false;
		_hiding = true;

		_hasShownHint = false;
		_hasZoomed = false;
		_hidingTime = 0f;

        WorldInput.Instance.LimitTaps(true, WorldInput.TapLimitTypes.HIDESEEK_TILE, WorldInput.TapLimitTypes.GROUND_TILE);

		CameraManager.Instance.UnlockCamera();
    }
	
	/// <summary>
	/// Start hideseek for this ralratec if it is currently selected
	/// </summary>
	public void StartHideAndSeek() {
		// The hunt event goes to every ralratec, and only the selected one reacts.
		if (!SelectableController.Instance.Is<RalratecActor>() || SelectableController.Instance.GetSelected<RalratecActor>() != this)
			return;
		
		_hintLogic.ShowHideSeekStart ();

        _hideseekPathSearchAttempts = 0;
		_stateMachine.SendEvent("Interrupt");
		_stateMachine.SendEvent("RalratecHunt");
	}

	public void CancelHideAndSeek()
	{
		_seeking = false;

        if (GameContext.Instance.WorldModel.HideSeekRalratecModel != null)
        {
            HideSeekModel model = GameContext.Instance.WorldModel.HideSeekRalratecModel;

            if(model.HideSeekTile != null)
                Destroy(model.HideSeekTile.gameObject);
        }

        Collider.enabled = true;

		_stateMachine.SendEvent("Interrupt");

		//Hide if were still hiding
		if (_hintLogic.FullFillRequest(HintUILogic.HintType.HIDESEEK)) {
			_hintLogic.FullFilledRequest(HintUILogic.HintType.HIDESEEK);
		}
		_hiding = false;
		RemoveHiddenHintEffect();
		SelectableController.Instance.Deselect();
    }

	public void PopReward()
	{
		_stateMachine.SendEvent("Interrupt");
		Collider.enabled = true;

		//Unhide if were still hiding
		if (_hintLogic.FullFillRequest(HintUILogic.HintType.HIDESEEK)) {
			_hintLogic.FullFilledRequest(HintUILogic.HintType.HIDESEEK);
		}
		_hiding = false;
		RemoveHiddenHintEffect();

        WorldInput.Instance.LimitTaps(false);
	}
	
	private void SetRalratecAsSelected(Mood mood, bool selected) {
		if (mood != Mood)
			return;
		
		//If HIDESEEK is not current request for this ralratec we dont care about events
		if (!selected && _hintLogic.CurrentRequest == HintUILogic.HintType.HIDESEEK) {
			_hintLogic.RemoveRequest();
		}
	}

	private void RemoveHiddenHintEffect() {
		if (_hiddenEffect == null)
			return;

		Destroy(_hiddenEffect);
		_hiddenEffect = null;
	}


	private void OutofView() {
		if (IsOutOfCameraView()) {
			// If the state machine is already Idle, the walk path most likely failed, so seeking
			// stops without sending an interrupt.
			if (_stateMachine.Fsm.ActiveStateName == "Idle") {
				Debug.LogWarning("Warning: Path must have failed and current state is Idle");
				_seeking = false;
				return;
			}
			Debug.Log("RalratecOutofView send interrupt");
			_stateMachine.SendEvent("InterruptWalking");
			_seeking = false;
		}
	}

    bool IsOutOfCameraView() {
		Vector3 screenPos = CameraManager.Instance.Camera.WorldToViewportPoint(transform.position);
		// Viewport coordinates outside 0..1 on either axis mean the ralratec is off screen. Depth is
		// not checked, so a point behind the camera can still count as on screen.
		if (screenPos.x < 0 || screenPos.x > 1)
			return true;

		if (screenPos.y < 0 || screenPos.y > 1)
			return true;

		return false;
	}

	#endregion

	public void ShowFeedBubble() { 
		_hintLogic.ShowFeedMeHint ();
	} 

	#region Orientation

	public void TurnToFaceTransform(Transform lookTarget) {
		float yDelta = transform.localEulerAngles.y;
		transform.LookAt(lookTarget, transform.position);

		Vector3 euler = transform.localEulerAngles;
		euler.x = 0f;
		euler.z = 0f;

		// Yaw is limited to maxRotationSpeed degrees per second. Pitch and roll are dropped so the
		// ralratec turns only about its own up axis.
		euler.y = Mathf.MoveTowardsAngle(yDelta, euler.y, Time.deltaTime * maxRotationSpeed);
        transform.localEulerAngles = euler;
    }

    public void FaceCamera() {
		transform.LookAt(CameraManager.Instance.Camera.transform.position, transform.position);
    }

	public void StartTrackingFinger(TrackingObject trackingObject) {
		if (AnyTreeIsUnderAttack())
			return;

		_headTargetRotation = Quaternion.identity;
		_trackingFinger = true;
		_headIsLooking = true;
		_stateMachine.FsmVariables.GetFsmEnum("trackedObjectType").Value = trackingObject;
    }

	public void StopTrackingFinger()
	{
		_trackingFinger = false;
		_headTargetRotation = Quaternion.identity;
		_stateMachine.FsmVariables.GetFsmEnum("trackedObjectType").Value = TrackingObject.None;
    }

	//use screen position to set the head transform related to the head transfrom local position
	public void SetTrackingPosition(Vector2 pointerPosition)
	{
		// The offset from the head to the pointer is normalised by half the screen, giving roughly
		// -1..1 per axis. For example, a pointer at the screen edge with the head at the centre
		// gives 1, which becomes a 30 degree turn at the default _headMovementAmount.
		Vector3 headPosition = Camera.main.WorldToScreenPoint(_headBone.position);
		float x = (headPosition.x - pointerPosition.x) / (Screen.width / 2f);
		float y = (headPosition.y - pointerPosition.y) / (Screen.height / 2f);

		_headTargetRotation = Quaternion.Euler(new Vector3(x * _headMovementAmount, -y * _headMovementAmount, 0f));

		// This gives the world point 5 units in front of the camera under the pointer.
		// GetDistanceSquaredToTrackedObject compares against it.
		_trackingPositionWorldSpace = (Camera.main.ScreenToWorldPoint(new Vector3(pointerPosition.x, pointerPosition.y, cameraToHeldObjectDistance)));
    }
    #endregion

    //Checks if the gameboard grew a tree from dropping a treasure
    private void CelebrateTreeGrown(TreeTile treeTile)
	{
		//If the treeTile is the same mood as this ralratec, celebrate
		if (treeTile.Mood == Mood)
			_stateMachine.SendEvent("TreeGrew");
	}

    #region FeedRalratec

    //called by feedview when eat animation start
    public void OnFeedRalratec(FruitModel fruit) {
		// The happy effect is started before the request check because that check does not consume
		// the request. FullFilledRequest is the call that clears it.
		StartHappyEffect(HintUILogic.HintType.FRUIT);
		if (_hintLogic.FullFillRequest(HintUILogic.HintType.FRUIT)) {
			_stateMachine.FsmVariables.GetFsmBool("Cheer").Value = true;
			GiveHappynessAndCheckForFullBar(_constants.RalratecRequestFeedPoints);
			_hintLogic.FullFilledRequest(HintUILogic.HintType.FRUIT);
		} else {
			GiveHappynessAndCheckForFullBar(_constants.RalratecFeedPoints);
        }
		_stateMachine.FsmVariables.GetFsmEnum("FruitMood").Value = fruit.Mood;
		_stateMachine.SendEvent("EatFruit");

        _canChew = false;
        _chewTime = 0;

        WaitFor.Wait(1f, () => {
			RemoveHappyEffect();
		});
	}

    //called by feedview when eat animation start
    public bool CanChew() {
        return _canChew;
    }
	#endregion


	public void GiveDailyReward(Mood mood) {
		if (Mood != mood)
			return;

		// The hunt is offered instead of a gem when this ralratec is selected for the hunt but not
		// yet ready, and always until the first treasure hunt is done. The first hunt chains two
		// onboarding texts, then starts the hunt itself.
		if ((ResetController.RalratecSelectedForHunt(mood) && !ResetController.RalratecIsReady(mood)) || !_worldModel.HasTreasureHunted) {
            ResetController.RalratecReady(true, mood);
            _hintLogic.ShowHideSeekHint();
			_eventBus.OnHideAndSeekReady.Publish();
			if (!_worldModel.HasTreasureHunted) {
				HeadsUpDisplay.Instance.HideElement ("BackButton(Clone)");
				OnboardingManager.Instance.SetHanazukiShowing(true);
				OnboardingManager.Instance.ShowText ("onboarding_treasure_1", OnboardingManager.Placement.Left, () => {
					OnboardingManager.Instance.ShowText ("onboarding_treasure_2", OnboardingManager.Placement.Left, () => { 
						OnboardingManager.Instance.HideAllText ();

						SFXManager.Instance.Play(
							"TreasureHuntEngaged",
							"TreasureHunt"
						);

						HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.HideSeek, 0f);
						HeadsUpDisplay.Instance.HideElement ("BackButton(Clone)");
						GameContext.Instance.EventBus.OnHideAndSeekStart.Publish();
					});
				});
			}
			return;
        }	

		Rebind();
        _stateMachine.SendEvent("GiveGem");
        SFXManager.Instance.Play("RalratecGemReward", "Ralratec");
        // The gem is spawned two seconds later, presumably to line up with the GiveGem animation.
        WaitFor.Wait(2f, () => {
			CreateGem();
		});
	}

	private void OnMeterChange(Mood mood, int amount) {
		if (Mood != mood) {
			return;
		}
		_meter.UpdateMeter(RalratecModel.HitPoints);
	}

	private void GiveHappynessAndCheckForFullBar(int amount) {
		// Points are scaled to a fraction of RalratecMaxHitpoints. For example, 10 points with a
		// maximum of 100 adjusts hit points by 0.1.
		RalratecModel.AdjustHitPoints((float)amount / (float)GameContext.Instance.Constants.RalratecMaxHitpoints);
		_meter.UpdateMeter(RalratecModel.HitPoints);
		_hintLogic.UpdateHappyness (_meter.HappyPercent);
	}

	private void CreateGem() {
        ItemsTray.Instance.ShowInTray (ItemsTray.Item.GEMS);

		GemToken gemToken = Resources.Load<GemToken> ("Gameplay/GemToken");
		gemToken = GameObject.Instantiate (gemToken);
		gemToken.transform.rotation = transform.rotation;
		gemToken.transform.position = _headBone.position + gemToken.transform.forward * 0.2f ;
		gemToken.transform.localScale = Vector3.zero;

		gemToken.Scale (new Vector3 (0.55f, 0.55f, 0.55f), 0.3f, Ease.QuadEaseOut);
		// The gem rises 0.75 and moves 0.5 forward from its spawn point, 0.2 in front of the head.
		// Local position equals world position here because the gem has no parent.
		Vector3 target = gemToken.transform.localPosition + (gemToken.transform.up * 0.75f) + (gemToken.transform.forward * 0.5f);

		gemToken.MoveTo(target);
	}

	public void OnTap() {
		
	}

    public void AddFruitOnEar(Mood fruitMood)
    {
        if (_fruitModel)
        {
            Destroy(_fruitModel);
        }
        GameObject model = _decorationsMap.GetFruitmodel(fruitMood);
        _fruitModel = GameObject.Instantiate(model);

        _fruitModel.transform.SetParent(_leftEarBone, false);
        _viewBus.OnRalratecReceivedFruit.Publish(_leftEarBone);
    }

    public void RemoveFruitFromEar()
    {
        if (_fruitModel)
        {
            _fruitModel.transform.rotation = transform.rotation;
            _viewBus.OnRalratecPlantedFruit.Publish(_fruitModel.transform);
            Destroy(_fruitModel);
        }
    }


	#region WalkingOperations

	//use path step when reach each waypoint
	public void StepInWaypointList() {
		_currentPath.RemoveAt(0);
	}

	/// <summary>
	/// Gets the waypoint at the front for navigating along path.
	/// </summary>
	/// <returns><c>false</c> if there were no waypoints</returns>
	/// <param name="outWaypoint">Out waypoint.</param>
	public bool GetNextWaypoint(out Vector3 outWaypoint) {
		if (_currentPath.Count > 0) {
			outWaypoint = _currentPath[0];
			return true;
		}
		outWaypoint = Vector3.zero;
		return false;
	}

	/// <summary>
	/// Pull a random unlocked outfit id matching this ralratec's mood
	/// </summary>
	void PullUnlockedOutfitID() {
		HashSet<string> collected = _worldModel.CollectedInventory.Collected;

		// Leaves the current OutfitID unchanged when no unlocked item matches this mood.
		if (collected.Count == 0)
			return;
		
		List<string> moodUnlocked = new List<string>();
		foreach (string id in collected) {
			
			if (_viewAssets.Collectibles.GetMoodFromId(id) != Mood)
				continue;
			
			moodUnlocked.Add(id);
		}

		if (moodUnlocked.Count == 0)
			return;

		_ralratecModel.OutfitID = moodUnlocked[UnityEngine.Random.Range(0, moodUnlocked.Count)];
	}

	public void EquipRandomOutfit() {
		PullUnlockedOutfitID();
		if (string.IsNullOrEmpty(_ralratecModel.OutfitID))
			return;

		CreateOutfit();
	}

	public void EquipOutfit(string outfitID) {
        _ralratecModel.OutfitID = outfitID;
		// An empty id takes the outfit off. DestroyImmediate is used so the old container is gone
		// before any new one is built in the same frame.
		if (string.IsNullOrEmpty(_ralratecModel.OutfitID)) {
			if (_outfitContainer != null) {
				GameObject.DestroyImmediate (_outfitContainer.gameObject);
				_outfitContainer = null;
			}
			return;
		}

		CreateOutfit ();
		StartHappyEffect(HintUILogic.HintType.DRESSUP);
		WaitFor.Wait(1f, () => {
			RemoveHappyEffect();
		});
	
		if (_hintLogic.FullFillRequest(HintUILogic.HintType.DRESSUP)) {
			_stateMachine.FsmVariables.GetFsmBool("Cheer").Value = true;
			_stateMachine.SendEvent("Cheer");
			GiveHappynessAndCheckForFullBar(_constants.RalratecRequestDressPoints);
			_hintLogic.FullFilledRequest(HintUILogic.HintType.DRESSUP);
		}
    }

	void CreateOutfit() {
		if (string.IsNullOrEmpty(RalratecModel.OutfitID)) 
			return;

		if (_outfitContainer != null) {
			GameObject.DestroyImmediate (_outfitContainer.gameObject);
			_outfitContainer = null;
		}

		GameObject container = new GameObject ();
		container.name = "OutfitContainer";

		// The container is scaled by 10 and rolled by -90 degrees to match the head bone's local
		// space.
		container.transform.localScale = new Vector3 (10, 10, 10);
		container.transform.rotation = Quaternion.Euler(0, 0, -90f);

		container.transform.SetParent (_headBone, false);

		_outfitContainer = container.transform;

		GameObject obj = _viewAssets.Collectibles.GetOutfitFromID (_ralratecModel.OutfitID);

		// The lookup tries collectibles first, then constellations, then scannable models. If all
		// three fail, the empty container stays attached.
		if (obj == null) {
			CollectionConstellation constellation = _viewAssets.ConstellationFromName (_ralratecModel.OutfitID);
			if (constellation != null) {
				obj = constellation.model;
			}

			if (obj == null) {
				ScannableModel model = _viewAssets.GetScannableModelFromModelName (_ralratecModel.OutfitID);
				if (model != null)
					obj = model.model;
			}


			if (obj == null) {
				Debug.LogWarning ("Unable to get model for: " + _ralratecModel.OutfitID);
				return;
			}
		}
		
		obj = GameObject.Instantiate (obj);

		obj.transform.SetParent (_outfitContainer, false);
		obj.name = "Outfit";
		// The whole outfit hierarchy is put on the ralratec's layer so selection raycasts that hit
		// the outfit still select the ralratec.
		SetLayer (obj.transform, gameObject.layer);
	}

	//Propagate the layer for ObjectSelect
	void SetLayer (Transform item, int layer) {
		item.gameObject.layer = layer;
		for (int i = 0; i < item.childCount; i++) {
			SetLayer (item.GetChild (i), layer);
		}
	}
	#endregion

	public Camera GetMainCamera() {
		return Camera.main;
	}

	public bool AnyTreeIsUnderAttack() { 
		return _worldModel.BigBads.Count > 0;
	}

	public bool MyTreeIsUnderAttack() {
        for (int i=0; i < _worldModel.BigBads.Count; i++)
        {
			if (_worldModel.BigBads[i].TargetMoodGarden.Mood == Mood)
			{
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Called from statemachine when going into friendbug-walk 
	/// </summary>
	public float GetAngleToMoodTree() {
		return Vector3.Angle(RalratecModel.InitialGround.Normal, RalratecModel.Ground.Normal);
	}

	//sq distance is enough for the thrshold condition comparison
    public float GetDistanceSquaredToTrackedObject() {
		if (_trackingFinger)
        {
            return (_trackingPositionWorldSpace - transform.position).sqrMagnitude;
        }
        else
            return float.MaxValue;
    }

	/// <summary>
	/// Called by RalratecErrandSideStraight
	/// 
	/// When the walk animation is completed
	/// </summary>
	public void OnPathFinished() {
		// The current tile is released and the path target becomes the new ground. The target was
		// already added when the search started, so adding it again is harmless in a HashSet.
		GroundTile targetGroundTile = _aStar.GetCurrentPathTargetTile();
		_groundOccupiedByHemkas.Remove(RalratecModel.Ground);
		RalratecModel.Ground = targetGroundTile.Ground;
		_groundOccupiedByHemkas.Add(RalratecModel.Ground);
		// Reparent to the anchor, keeping world position, then snap to the anchor origin so small
		// drift from the walk animation is removed.
		transform.SetParent(targetGroundTile.GetObjectAnchor().transform, true);
		transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Called by RalratecErrandSideStraight when the walk animation is interuppted for some reason
	/// </summary>
	public void OnPathInterrupt() {
		TeleportToPosition (transform.position);
	}

	public void StartFindingRandomPath() {
		GroundTile startGroundTile = GetComponentInParent<GroundTile>();
		if (!startGroundTile)
			return;
		
		if (!_isPathFinding) {
			GroundModel randomTile = _context.WorldModel.GetRandomFreeGroundWithinRange(RalratecModel.InitialGround, _groundOccupiedByHemkas, _maxWalkRadius);

			GroundTile targetGroundTile;
			if (_context.ViewMapping.TryGetTileView(randomTile, out targetGroundTile)) {
				// Reserve the target tile before the coroutine starts so another ralratec picking a
				// random tile in the meantime will not choose the same one.
				_groundOccupiedByHemkas.Add(targetGroundTile.Ground);
				StartCoroutine(StartPathfinding(startGroundTile, targetGroundTile));
			}
			else
				Debug.Log("Pathfinding: Did not find a valid target GroundTile");
		}
    }

	public void StartFindingPathToOtherSide() {
        StartFindingPathToPosition(-transform.position);
    }

	public void StartFindingPathToPosition(Vector3 position) {
		if (!_isPathFinding) {
			GroundTile startGroundTile = GetComponentInParent<GroundTile>();
			GroundTile targetGroundTile = GetGroundTileFromPosition (position, true);
			// Same reservation as in the random walk. GetGroundTileFromPosition may return null
			// when the ralratec has no ground tile view, and this line then throws.
			_groundOccupiedByHemkas.Add(targetGroundTile.Ground);
			StartCoroutine(StartPathfinding(startGroundTile, targetGroundTile));
		}
	}

	/// <summary>
	/// Runs A* spread over frames, at most 10 ticks per frame, so a long search never stalls one
	/// frame. _isPathFinding blocks a second search from starting until this one ends.
	/// </summary>
	IEnumerator StartPathfinding(GroundTile startGroundTile, GroundTile targetGroundTile) {

		_isPathFinding = true;

		_aStar.StartPathFinding(_context.WorldModel, startGroundTile, targetGroundTile);

		AStar.AStarState result = AStar.AStarState.STATE_IDLE;

		bool keepSearching = true;
		while (keepSearching) {
			int ticksPerFrame = 10;
			for (int i = 0; i < ticksPerFrame; i++) {
				result = _aStar.Tick();
				if (result != AStar.AStarState.STATE_PATHFINDING) {
					keepSearching = false;
					break;
				}
			}
			
			yield return null;
		}
		
		if (result == AStar.AStarState.STATE_PATH_FOUND) {
			
			// The tile path is smoothed into a bezier curve and the sampled points become the
			// waypoint list. StepInWaypointList pops from the front as each point is reached.
			_bezierPath.Interpolate (_aStar.GetPath (), 0.3f);
			_currentPath = _bezierPath.GetDrawingPoints0();
			_debugFailedPathTarget = null;
		} else {
			Debug.Log ("No path found for " + Mood);
			// The target was reserved in the occupied set before the search began, so a failed
			// search must release it or the tile stays blocked for every ralratec.
			_groundOccupiedByHemkas.Remove(targetGroundTile.Ground);
			_debugFailedPathTarget = targetGroundTile;
		}

		_isPathFinding = false;
	}

	GroundTile GetGroundTileFromPosition(Vector3 position, bool onlyFreeTiles) {
		GroundTile startGroundTile = null;
		_viewMapping.TryGetTileView(RalratecModel.Ground, out startGroundTile);

		if (!startGroundTile) {
			Debug.Log(Mood.ToString() + " has no GroundTile parent! (investigate this) ");
			return null;
		}

		GroundTile testGroundTile = startGroundTile;

		// Greedy walk over neighbours toward the tile whose direction from the origin has the
		// smallest angle to the position. It stops when no neighbour improves, so it can settle on
		// a local best rather than the true nearest tile.
		while (true) {
			GroundTile previous = testGroundTile;
			
			foreach (GroundTile n in previous.Neighbors) {
				if (Vector3.Angle(n.transform.position, position) < Vector3.Angle(testGroundTile.transform.position, position)) {
					testGroundTile = n;
				}
			}
			if (testGroundTile == previous)
				break;
		}


		//Find a free ground tile by iterating over the surrounding tiles and checking if any ralratec are at that
		//ground-position
		if (onlyFreeTiles && TileIsOccupied(testGroundTile)) {
			GroundTile surroundingGround = testGroundTile;
			//Iterate surrounding tiles within distance range. If all are occupied return
			int distanceLookupMax = 6;
			for (int i = 0; i < distanceLookupMax; i++) {

				foreach ( GroundTile n in testGroundTile.Neighbors) {
					surroundingGround = n;
					if (!TileIsOccupied(surroundingGround))
						return surroundingGround;
				}
				testGroundTile = surroundingGround;
			}

			Debug.Log ("Couldn't find a free ground tile for " + Mood);
		}

		return testGroundTile;
	}

	bool TileIsOccupied(GroundTile t) {
		if (t.Ground.Child != null)
			return true;

		if (_groundOccupiedByHemkas.Contains(t.Ground))
			return true;

		return false;
	}

	/// <summary>
	/// Ported over from Errands
	/// </summary>
	public void TeleportToPosition(Vector3 position) {
		_aStar.Reset ();
		_currentPath.Clear();

		var targetGround = GetGroundTileFromPosition (position, false);

		// Clears the whole shared set, not just this ralratec's entry, so tiles held by other hemkas
		// are forgotten until they next move.
		_groundOccupiedByHemkas.Clear();


		RalratecModel.Ground = targetGround.Ground;
		_groundOccupiedByHemkas.Add(RalratecModel.Ground);
		transform.SetParent(targetGround.GetObjectAnchor().transform, true);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		// Face the camera only when the ralratec is on screen. Pitch and roll are zeroed so it stays
		// upright on the tile's surface.
		if (!IsOutOfCameraView()) {
			transform.LookAt (CameraManager.Instance.Camera.transform.position, transform.position);
			Vector3 euler = transform.localEulerAngles;
			euler.x = 0f;
			euler.z = 0f;
			transform.localEulerAngles = euler;
		}
	}

	/// <summary>
	/// Ported over from Errands
	/// </summary>
	public void TeleportToTree() {
		GroundTile targetGround;
		if (_context.ViewMapping.TryGetTileView(RalratecModel.InitialGround, out targetGround)) {

			// onlyFreeTiles is true so the ralratec never lands on a tile that holds an object or
			// another ralratec. If none is free within range, the search can still return an occupied
			// tile.
			var groundTile = GetGroundTileFromPosition (targetGround.transform.position, true);

			if (groundTile) {
                _groundOccupiedByHemkas.Remove(RalratecModel.Ground);
                RalratecModel.Ground = groundTile.Ground;
                _groundOccupiedByHemkas.Add(RalratecModel.Ground);

                transform.SetParent(groundTile.GetObjectAnchor().transform, false);
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
            }
        }
    }
    public void InterruptWalk() {
		if (_currentPath.Count > 0) {
			var groundTile = GetGroundTileFromPosition (_currentPath [0], false);

			if (groundTile) {
				_groundOccupiedByHemkas.Remove(RalratecModel.Ground);
				// The interrupted path's reserved target is released too, because the ralratec now
				// stops at the first remaining waypoint's tile instead.
				_groundOccupiedByHemkas.Remove(_aStar.GetCurrentPathTargetTile().Ground);
				RalratecModel.Ground = groundTile.Ground;
				_groundOccupiedByHemkas.Add(RalratecModel.Ground);

				transform.SetParent(groundTile.GetObjectAnchor().transform, true);

				_currentPath.Clear ();
			}
		}
    }
	#endregion

	public void OpenMeter() { 
		_meter.UpdateMeter (RalratecModel.HitPoints);
		_meter.Open ();
	}

	#region Selectable
	public void MarkAsSelected() {
		_stateMachine.FsmVariables.GetFsmBool("Selected").Value = true;
		_hintLogic.Show ();
		if (GameContext.Instance.WorldModel.HasBeenOnboarded) {
			HeadsUpDisplay.Instance.SetMode (HeadsUpDisplay.Mode.LockingOn);
		}

        WorldInput.Instance.LimitTaps(true, WorldInput.TapLimitTypes.RALRATEC, WorldInput.TapLimitTypes.GEMS);
	}

	public void MarkAsNotSelected() {
		_stateMachine.FsmVariables.GetFsmBool("Selected").Value = false;
		InterruptPetAnimation();
		_meter.Close();
		_hintLogic.Hide ();
		if (GameContext.Instance.WorldModel.HasBeenOnboarded) {
			HeadsUpDisplay.Instance.SetMode (HeadsUpDisplay.Mode.LockingOn);
			// The HUD switches to game mode when the camera unlock finishes, early by the HUD
			// transition time, so both transitions end together.
			float unlockTime = CameraManager.Instance.UnlockCamera ();
			if (unlockTime > 0f)
				HeadsUpDisplay.Instance.SetMode (HeadsUpDisplay.Mode.Game, unlockTime - GameContext.Instance.Constants.HUDTransitionTime);
			else
				HeadsUpDisplay.Instance.SetMode (HeadsUpDisplay.Mode.Game, 0f);
		}

        WorldInput.Instance.LimitTaps(false);
    }

	public void ShowMeter() {
	   if (GameContext.Instance.WorldModel.HasBeenOnboarded) {
			OpenMeter ();
	   }
	}
	#endregion

    void OnDrawGizmos()
	{
		// Count and Other are skipped because they have no colour. The palette is indexed by the
		// mood's integer value, so it must keep one entry per mood in enum order.
		if (RalratecModel == null || Mood == global::Mood.Count || Mood == global::Mood.Other)
			return;
		
		Color[] moodColors = new Color[]{ Color.red, new Color(1f,0.9f,1f), Color.magenta, Color.blue, Color.cyan, Color.gray, Color.green, Color.yellow, Color.yellow, new Color(1f,0.5f,0f), new Color(1f,0.5f,0f) };
		Gizmos.color = moodColors[(int)Mood];

		/// Lookup path gizmos
		if (_currentPath.Count > 0) {

			var path = _aStar.GetTilePath();
			for (int i = 0; i < path.Count; i++) {
				Gizmos.DrawSphere(path[i].transform.position, 0.1f);
			}


		}
        
		if (_debugFailedPathTarget) {
			for (int i = 0; i < 20; i++) {
				Gizmos.DrawSphere(_debugFailedPathTarget.transform.position + _debugFailedPathTarget.transform.up * i, 0.2f);
			}
		}
        GroundTile initialGroundTile;
        if (_context.ViewMapping.TryGetTileView(RalratecModel.InitialGround, out initialGroundTile))
        {
            Gizmos.DrawCube(initialGroundTile.transform.position + initialGroundTile.transform.up * 1.0f, new Vector3(0.2f, 0.2f, 0.2f));
        }
        Gizmos.color = Color.black;
		for (int i = 0; i < _currentPath.Count; i++)
		{
			Gizmos.DrawSphere(_currentPath[i] + transform.up * 0.25f, 0.025f);
		}


	}

}
