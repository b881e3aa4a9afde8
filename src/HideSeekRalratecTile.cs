/*
 * Runs the treasure-hunt tile for a hidden creature. While it is active, the bracelet glows
 * brighter in the creature's mood color as the camera focus nears the tile. Tapping selects the
 * tile and locks the camera on it; in gem mode, collecting spawns five gems that fly outward. Taps
 * on the gems are only heard after all five finish moving. Five gem hits save, cancel the actor's
 * hide-and-seek, destroy the gems and remove the tile. Showing a new tile removes the one the
 * world model tracked before.
 */
using UnityEngine;

using System.Collections;

using Selrivia.Input;

public class HideSeekRalratecTile : HideSeekTile, InputGesture.TapListener
{
    [SerializeField]
    private Transform _rewardGeo;

    [SerializeField]
    private GemToken _gemPrefab;

    /// <summary>
    /// Radius of the ring on which spawned gems settle, measured along _rewardGeo's axes.
    /// </summary>
    private const float _radius = 0.65f;
    private GemToken[] _gemList;
    private RalratecActor _actor;
    private Color _moodColor;
    /// <summary>
    /// Largest camera-focus distance seen since UpdateView. It is the black end of the bracelet
    /// color ramp and only grows.
    /// </summary>
    private float _maxDist;
    private float _lastDist;
    /// <summary>
    /// Counts gems whose MoveTo has finished; taps on gems are enabled when it reaches 5.
    /// </summary>
    private int _movementDone;
    /// <summary>
    /// Counts taps that hit a GemToken since collection began; reaching exactly 5 ends the hunt.
    /// </summary>
    private int _gemsCollected;

    public RalratecActor Actor
    {
        set { _actor = value; }
    }

    public Color RalratecColor
    {
        set { _moodColor = value; }
    }

    public override void UpdateView()
    {
        base.UpdateView();

        // Camera framing values are read from SelectInterfaceInfo once, on the first UpdateView,
        // so that component must exist on this object.
        if (_selectInfo == null)
        {
            _selectInfo = GetComponent<SelectInterfaceInfo>();
            FocusTarget = _selectInfo.FocusTarget;
            CameraDistance = _selectInfo.CameraDistance;
            CameraAngle = _selectInfo.CameraAngle;
        }

        _active = true;
        // Seeding the maximum with the current distance makes the bracelet start dark, because
        // GetLerpColor gives black when dist equals _maxDist.
        _maxDist = Mathf.Abs(Vector3.Distance(CameraManager.Instance.CurrentFocus, transform.position));
        _canTap = true;

        // Only one hide-and-seek model is kept in the world. A previous one is cleared, and its
        // tile, if still present, is removed (which deletes its tile model) before this tile's
        // model takes its place.
        if (GameContext.Instance.WorldModel.HideSeekRalratecModel != null)
        {
            if (GameContext.Instance.WorldModel.HideSeekRalratecModel.HideSeekTile == null)
            {
                GameContext.Instance.WorldModel.HideSeekRalratecModel = null;
            }
            else
            {
                GameContext.Instance.WorldModel.HideSeekRalratecModel.HideSeekTile.Remove();
                GameContext.Instance.WorldModel.HideSeekRalratecModel = null;
            }
        }

        GameContext.Instance.WorldModel.HideSeekRalratecModel = Model;
    }

    public override void HandleOnTap()
    {
        if (!_canTap)
            return;

        SelectableController.Instance.SelectObject(this);
        // Gem mode is requested. If the HUD did not switch to it, the tap ends here, showing an
        // onboarding hint to players who have not yet finished a treasure hunt.
        HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.Gems, 0f, true);

        if (HeadsUpDisplay.Instance.CurrentMode != HeadsUpDisplay.Mode.Gems)
        {
            if(!GameContext.Instance.WorldModel.HasTreasureHunted)
                OnboardingManager.Instance.ShowText("onboarding_treasure_3", OnboardingManager.Placement.Left, OnboardingManager.Instance.HideAllText);
            return;
        }
        // If gems are active, think about collecting the gem
        if (!_collected)
            HandleOnCollect();
    }

    protected override void HandleOnCollect()
    {
        // Both flags drop at once, so repeat taps do nothing while gems spawn, and _collected
        // blocks a second collection until Remove resets it.
        _collected = true;
        _canTap = false;

        _gemsCollected = 0;

        // _actor is null-checked here; the reward pop and the analytics call both need it.
        if (_actor)
        {
            _actor.PopReward();
            LocalyticsManager.TagHideAndSeek(_actor.Mood);
        }
        // Parenting with worldPositionStays false places the dirt effect relative to the tile.
        GameObject prefab = Resources.Load<GameObject>("Effects/GemDirtSplosion");
        GameObject dirtExplosion = GameObject.Instantiate(prefab);
        dirtExplosion.transform.SetParent(transform, false);
        StartCoroutine(CreateGems());
        SFXManager.Instance.Play("TreasureHuntComplete", "TreasureHunt", 0f);
        // The two onboarding texts chain through callbacks, and HasTreasureHunted is set only in
        // the second text's callback.
        if (!GameContext.Instance.WorldModel.HasTreasureHunted)
            OnboardingManager.Instance.ShowText("onboarding_treasure_4", OnboardingManager.Placement.Left, () => 
            {
                OnboardingManager.Instance.ShowText("onboarding_treasure_5", OnboardingManager.Placement.Left,
                    () => 
                    {
                        OnboardingManager.Instance.HideAllText();
                        OnboardingManager.Instance.SetHanazukiShowing(false);
                        GameContext.Instance.WorldModel.HasTreasureHunted = true;
                    }); 
            });
    }

    public void OnTap(int pointerId, Vector3 position)
    {
        GemToken gem;

        // Hits are tested against every layer the main camera renders, out to its far clip plane.
        if (GetRaycastHit(position, Camera.main.cullingMask, out gem))
        {
            CollectAGem(gem);
        }
    }

    private bool GetRaycastHit(Vector3 position, int layerMask, out GemToken gem)
    {
        gem = null;
        RaycastHit hit = new RaycastHit();

        Ray ray = Camera.main.ScreenPointToRay(position);
        if (Physics.Raycast(ray, out hit, Camera.main.farClipPlane, layerMask))
        {
            // Only the closest collider along the ray counts. A hit on anything without a GemToken
            // returns false, even if a gem lies behind it.
            gem = hit.collider.GetComponent<GemToken>();

            if (gem != null)
                return true;
        }

        return false;

    }

    public override void MarkAsSelected()
    {
        HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.LockingOn, 0f, true);
        CameraManager.Instance.LockOn(this);
    }

    public override void MarkAsNotSelected()
    {
        // Deselecting destroys any gems still in the world, whether they were collected or not.
        RemoveGems();

        float time = CameraManager.Instance.UnlockCamera();
        // The HUD's game-mode timing is the camera unlock duration less the HUD transition time. A
        // 1.0 s unlock with a 0.3 s transition passes 0.7.
        HeadsUpDisplay.Instance.SetMode(HeadsUpDisplay.Mode.Game, time - GameContext.Instance.Constants.HUDTransitionTime, true);
    }

    protected override void OnUpdate()
    {
        if (!_active)
            return;

        // Bracelet color is recomputed only when the distance changes, not on every frame.
        float dist = Mathf.Abs(Vector3.Distance(CameraManager.Instance.CurrentFocus, transform.position));
        // Moving farther than before raises the ceiling, so the current spot becomes black and the
        // ramp stretches.
        if (dist > _maxDist)
            _maxDist = dist;

        if (dist != _lastDist)
        {
            _lastDist = dist;
            SetBraceletColorFromDistance(dist);
        }
    }

    protected override void OnRemove()
    {
        _active = false;

        // Removal also clears the selection and the bracelet override, so neither outlives the
        // tile.
        SelectableController.Instance.Deselect(); 

        BraceletInteractionEffectController.OverrideColor = null;
    }

    private void CollectAGem(GemToken gem)
    {
        _gemsCollected++;
        // Each hit gem is announced on the view bus and hidden; its object stays until RemoveGems.
        GameContext.Instance.ViewBus.OnGemCollectedInWorldSpace.PublishIfValid(gem.transform);
        gem.ShowMesh(false);

        // Because the check is ==, the wrap-up is scheduled once, on the fifth hit.
        if (_gemsCollected == 5) // The number of gems/bounce effects
        {
            SaveController.SaveWorldBackup();
            
            // After 0.3 s the tap listener is removed first, then the gems are destroyed and the
            // tile is removed.
            WaitFor.Wait(0.3f, () =>
            {
                InputManager.RemoveTapListener(this);
                if(_actor)
                {
                    _actor.CancelHideAndSeek();
                }
                RemoveGems();
                Remove();
            });
        }
    }

    private void GemSpawnFinished()
    {
        _movementDone++;
        if (_movementDone >= 5)
        {
            // Gem taps are only routed to OnTap from here, once all five movements have ended.
            InputManager.AddTapListener(this);
            _canTap = true;
        }
    }

    /// <summary>
    /// Announces and hides every gem in _gemList in one pass; _gemList must not be null.
    /// </summary>
    private void CollectGems()
    {
        for (int i = 0; i < _gemList.Length; ++i)
        {
            GameContext.Instance.ViewBus.OnGemCollectedInWorldSpace.PublishIfValid(_gemList[i].transform);
            _gemList[i].ShowMesh(false);
        }
    }

    /// <summary>
    /// Null entries are skipped and the list is cleared, so a second call returns early.
    /// </summary>
    private void RemoveGems()
    {
        if (_gemList == null)
            return;
        for (int i = 0; i < _gemList.Length; ++i)
        {
            if (_gemList[i] != null)
                Destroy(_gemList[i].gameObject);
        }
        _gemList = null;
    }

    private IEnumerator CreateGems()
    {
        if (_gemList != null)
            RemoveGems();

        // The movement counter restarts so GemSpawnFinished needs five fresh completions.
        _movementDone = 0;

        _gemList = new GemToken[5];
        int gemCount = _gemList.Length;

        for (int i = 0; i < gemCount; ++i)
        {
            _gemList[i] = GameObject.Instantiate(_gemPrefab) as GemToken;
            _gemList[i].transform.SetParent(_rewardGeo, false);
            _gemList[i].transform.localPosition = Vector3.zero;
            _gemList[i].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

            // Gems sit 72° apart starting at 15°, giving angles 15, 87, 159, 231 and 303 for the
            // five gems.
            float rotationOffset = (i / (float) gemCount) * 360f + 15f;
            Vector3 circle = PointOnCircle(Vector3.zero, rotationOffset, _radius);
            float upPointOffset = 0.1f;
            // Even-indexed gems sit 0.1 below the base height of 1.1 and odd ones 0.1 above it,
            // giving a zigzag of 1.0 and 1.2.
            if (i % 2 == 0)
            {
                upPointOffset *= -1;
            }

            // The circle's x and z map onto _rewardGeo's right and forward axes, so the ring
            // follows that transform's rotation. For i=0: about 0.63 right (0.65·cos15°) and 0.17
            // forward (0.65·sin15°).
            Vector3 point = _rewardGeo.transform.position + _rewardGeo.transform.up * (1.1f + upPointOffset) + _rewardGeo.transform.right * circle.x + _rewardGeo.transform.forward * circle.z;
            _gemList[i].MoveTo(point, GemSpawnFinished);
            // A random 0.01–0.05 s pause between spawns staggers the gems.
            yield return new WaitForSeconds(Random.Range(0.01f, 0.05f));
        }
    }

    private Vector3 RandomPointOnCircle(Vector3 offset, float radius)
    {
		// Multiplying by π/180 turns degrees into radians. y comes from offset, so the point lies
		// in the horizontal plane through it.
		float ang = 0.01745329251f * Random.Range(0f, 360f);
		float x = offset.x + radius * Mathf.Cos(ang);
		float y = offset.y;
		float z = offset.z + radius * Mathf.Sin(ang);
		return new Vector3(x, y, z);
    }

    private Vector3 PointOnCircle(Vector3 offset, float angle, float radius)
    {
        float ang = 0.01745329251f * angle;
        float x = offset.x + radius * Mathf.Cos(ang);
        float y = offset.y;
        float z = offset.z + radius * Mathf.Sin(ang);
        return new Vector3(x, y, z);
    }

    private void UpdateFlashRateFromdistance(float dist)
    {
        // Publishes the distance as a fraction of _maxDist: 0 at the tile, up to 1 at the farthest
        // point seen.
        GameContext.Instance.ViewBus.OnHideSeekUpdateFlashEffect.PublishIfValid(dist / _maxDist);
    }

    private void SetBraceletColorFromDistance(float dist)
    {
        // With no connected bracelet nothing is set. OnUpdate has already stored _lastDist, so the
        // color waits for the next distance change.
        if (BraceletManager.Instance.CurrentState != BraceletManager.State.Connected)
            return;
        BraceletInteractionEffectController.OverrideColor = GetLerpColor(dist);
    }

    private Color GetLerpColor(float dist)
    {
        // Brightness is 1 - dist/_maxDist. With _maxDist 10, dist 2.5 gives 75% of the mood color
        // and dist 10 gives black.
        return Color.Lerp(Color.black, _moodColor, 1f - dist / _maxDist);
    }
}
