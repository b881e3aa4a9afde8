/*
 * Drives the draggable goo bucket. While the bucket is dragged, the tile under an offset point is
 * looked up each drag update. Update counts down a cooldown and, once a ground tile accepts goo,
 * tilts the bucket, plays the pour effect and publishes the goo use after a short delay. Pointer
 * tracking, the buses and ReturnToTray are inherited, and this class overrides the pointer hooks.
 * The two bars show goo as a fraction of a full bucket: the horizontal bar while the bucket rests,
 * the vertical bar while it is held. The drag is cancelled when the bucket empties or any big bad
 * exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GooUI : ResourceUI
{
    [SerializeField]
    private ParticleSystem _gooPourEffect;
    [SerializeField]
    private Vector2 _trailHitGroundOffset = Vector2.zero;
    [SerializeField]
    private float _trailHitGroundDelay;
    [SerializeField]
    private RectTransform _draggedIconOffsetTransform;

    [Header("Goo Application")]
    [SerializeField, Range(0, 2)]
    public float _timeBeforeGooStartsFlowing = 0.4f;

    [SerializeField, Range(0, 1)]
    private float _timeBetweenGooApplication = 0.4f;

    [Header("Icon Offset")]
    [SerializeField, Range(0, 10)]
    public float _draggedIconOffsetSpeed = 1f;
    [SerializeField, Range(-200, 200)]
    public float _draggedIconHorizontalOffset = 100;
    [SerializeField, Range(-200, 200)]
    public float _draggedIconVerticalOffset = -50;
    [SerializeField]
    private AnimationCurve _draggedIconOffsetCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    [Header("Icon Rotation")]
    [SerializeField]
    private RectTransform _draggedBucketTransform;
    [SerializeField, Range(-90, 90)]
    public float _iconRotationMaxAngle = 30f;
    [SerializeField, Range(0, 4)]
    public float _iconRotationSpeed = 1f;
    [SerializeField, Range(0, 4)]
    public float _iconRotationDuration = 1f;
    [SerializeField]
    private AnimationCurve _iconRotationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    [Header("Bars & Meters")]
    [SerializeField]
    private MaskedBar _verticalBar;
    [SerializeField]
    private MaskedBar _horizontalBar;

    [SerializeField]
    public GameObject _shadow;

    /// <summary>
    /// Set only by HandleDrag, so it keeps the last looked-up tile until the next drag update.
    /// </summary>
    private Tile _tileUnderCursor = null;
    private float _gooApplicationCooldown = 0.0f;

    /// <summary>
    /// Fraction from 0 to 1 that moves towards the target (1 while held, 0 after release) and is
    /// mapped through the curve onto the pixel offsets.
    /// </summary>
    float _iconOffsetCurrent = 0;
    float _iconOffsetTarget = 0;
    Vector3 _iconPositionOffset = Vector3.zero;

    float _iconRotationOffsetCurrent = 0;
    float _iconRotationOffsetTarget = 0;
    /// <summary>
    /// Restarted on each pour. The bucket stays tilted until this timer reaches zero.
    /// </summary>
    float _iconRotationTimer = 0;


    void OnEnable()
    {
        // Subscriptions happen only when a context exists. The call with a difference of 0 syncs
        // both bars with the current goo amount on enable.
        if (_context != null)
        {
            _viewBus.OnPickedGooFromPuddle.Subscribe(OnPickedGooFromPuddle);

            _eventBus.OnGainedGoo.Subscribe(OnResourceAmountChanged);
            _eventBus.OnSpentGoo.Subscribe(OnResourceAmountChanged);
            OnResourceAmountChanged(0, _worldModel.Goo);

            _verticalBar.OnHide();
            _horizontalBar.OnShow();
        }
    }
    void OnDisable()
    {
        if (_context != null)
        {
            _viewBus.OnPickedGooFromPuddle.Unsubscribe(OnPickedGooFromPuddle);

            _eventBus.OnGainedGoo.Unsubscribe(OnResourceAmountChanged);
            _eventBus.OnSpentGoo.Unsubscribe(OnResourceAmountChanged);
        }
    }

    void OnPickedGooFromPuddle(GooPuddleTile sourceTile)
    {
        OnGainedResourceInWorldSpace(sourceTile.transform);
    }

    protected override void HandlePointerDown()
    {
        // Starts the cooldown at the initial delay so goo does not pour the moment the bucket is
        // pressed.
        _gooApplicationCooldown = _timeBeforeGooStartsFlowing;

        _iconOffsetTarget = 1f;

        _viewBus.OnResourceUIGooPointerDown.Publish();


        _verticalBar.OnShow();
        _horizontalBar.OnHide();
        if (_shadow != null)
        {
            // The shadow is hidden while the bucket is dragged and faded back in by
            // OnItemReturning.
            _shadow.GetComponent<CanvasGroup>().alpha = 0;
        }
    }

    protected override void OnItemReturning()
    {
        if (_shadow != null)
        {
            _shadow.FadeIn(0.25f, EaseMode.In);
        }
    }

    protected override void HandlePointerUp()
    {
        _iconOffsetTarget = 0f;

        _iconRotationOffsetTarget = 0;

        _verticalBar.OnHide();
        _horizontalBar.OnShow();
        _gooPourEffect.Stop();
    }

    /// <summary>
    /// Always returns false, so releasing over a tile applies nothing here. Goo is applied only
    /// from Update during the drag.
    /// </summary>
    protected override bool HandleUpOnTile(Tile hitTile)
    {
        return false;
    }

    protected override void HandleDrag(Vector2 pointerPosition, Vector2 delta)
    {
        // The icon's animated offset and the trail offset are added to the pointer so the lookup
        // matches where the goo lands. At full offset with the defaults, the point is shifted by
        // (100, -50) plus _trailHitGroundOffset.
        _tileUnderCursor = GetHitWorldTile(pointerPosition + (Vector2)_iconPositionOffset + _trailHitGroundOffset);
    }

    protected override void OnResourceAmountChanged(int amountDifference, int currentAmount)
    {
        base.OnResourceAmountChanged(amountDifference, currentAmount);

        // Casting to float avoids integer division. Goo 3 with MaxGooInBucket 10 gives 0.3, where
        // integer division would give 0. This reads _worldModel.Goo rather than currentAmount.
        float gooAmount = (float)_worldModel.Goo / (float)_constants.MaxGooInBucket;

        _horizontalBar.SetProgress(gooAmount);
        _verticalBar.SetProgress(gooAmount);

        if (gooAmount <= 0)
        {
            ReturnToTray();
        }
    }

    void Update()
    {
        // Checked every frame, so a big bad appearing mid-drag drops the bucket at once.
        if (_isTrackingPointer && _worldModel.BigBads.Count > 0)
        {
            OnBigBadSpawn();
        }

        if (_isTrackingPointer && _tileUnderCursor != null)
        {
            // The cooldown only runs while over a tile, so moving off every tile pauses it.
            _gooApplicationCooldown = Mathf.MoveTowards(_gooApplicationCooldown, 0f, Time.deltaTime);

            if (Mathf.Approximately(_gooApplicationCooldown, 0f))
            {
                GroundTile groundTile = _tileUnderCursor.GetComponentInParent<GroundTile>();
                // If the tile is not valid, the cooldown stays at zero and the check repeats every
                // frame until a valid tile is under the cursor.
                if (groundTile != null && _inputBus.OnUseGoo.IsValid(groundTile.Ground))
                {
                    _gooApplicationCooldown = _timeBetweenGooApplication;
                    _iconRotationOffsetTarget = 1f;
                    _iconRotationTimer = _iconRotationDuration;
                    _gooPourEffect.Play();
                    // The delay lets the pour reach the ground before the use is published.
                    // PublishIfValid checks validity again at that later moment.
                    StartCoroutine(WaitForGooApplication(groundTile, _trailHitGroundDelay));
                }
            }
        }

        // With speed 1, the offset goes from 0 to full in one second.
        _iconOffsetCurrent = Mathf.MoveTowards(_iconOffsetCurrent, _iconOffsetTarget, Time.deltaTime * _draggedIconOffsetSpeed);
        _iconPositionOffset.x = _draggedIconHorizontalOffset * _draggedIconOffsetCurve.Evaluate(_iconOffsetCurrent);
        _iconPositionOffset.y = _draggedIconVerticalOffset * _draggedIconOffsetCurve.Evaluate(_iconOffsetCurrent);
        _draggedIconOffsetTransform.localPosition = _iconPositionOffset;


        _iconRotationTimer = Mathf.MoveTowards(_iconRotationTimer, 0, Time.deltaTime);
        // This also runs every frame while idle, so the effect is stopped repeatedly once the tilt
        // timer has expired.
        if (_iconRotationTimer <= 0)
        {
            _iconRotationOffsetTarget = 0;
            _gooPourEffect.Stop();
        }
        _iconRotationOffsetCurrent = Mathf.MoveTowards(_iconRotationOffsetCurrent, _iconRotationOffsetTarget, Time.deltaTime * _iconRotationSpeed);
        float angle = _iconRotationMaxAngle * _iconRotationCurve.Evaluate(_iconRotationOffsetCurrent);
        _draggedBucketTransform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    /// <summary>
    /// Adds frame time after each frame until the delay is reached. A delay of 0 or less skips the
    /// loop and publishes in the same frame the coroutine starts.
    /// </summary>
    IEnumerator WaitForGooApplication(GroundTile groundTile, float delay)
    {
        float curTime = 0.0f;
        while (curTime < delay)
        {
            curTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        _inputBus.OnUseGoo.PublishIfValid(groundTile.Ground);
    }

    private void OnBigBadSpawn()
    {
        // HandlePointerUp runs first to reset the offsets, bars and pour effect before the bucket
        // returns.
        HandlePointerUp();
        ReturnToTray();
    }
}
