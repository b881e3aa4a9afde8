/*
 * Presents a lightweight creature model. It forwards mood, tint, transparency and animation
 * control to its RalratecRenderer, can attach an outfit prefab and fade it when locked, and can
 * freeze the idle sway at a random frame. In LateUpdate, after animation has posed the skeleton,
 * it eases the head bone toward a target rotation while a look is in progress. It implements
 * Selectable, with camera framing taken from game constants and empty selection methods.
 */
using UnityEngine;

public class RalratecActorLite : ViewBehaviour, Selectable
{
    [SerializeField]
    private RalratecRenderer _ralratecRenderer;

    [SerializeField]
    private Transform _wearableContainer;

    [SerializeField]
    private Material _wearableMateral;

    [SerializeField]
    private Transform _leftEarBone;

    [SerializeField]
    private Transform _headBone;

    private Renderer mOutfitRenderer;
    private Quaternion _headTargetRotation;
    private Quaternion _previousHeadRotation;
    private Vector3 _trackingPositionWorldSpace;
    private bool _trackingFinger;
    private bool _headIsLooking;
    private bool _freezeInRandomFrame;

    public float maxRotationSpeed = 180f;

    [Range(0f, 100f), SerializeField]
    public float _headMovementAmount = 30f;

    [Range(0f, 100f), SerializeField]
    public float _maxHeadMovementSpeed = 10f;

    public RalratecModel RalratecModel { get; set; }
    public Mood Mood { get { return RalratecModel.Mood; } }

    public float CameraDistance { get { return GameContext.Instance.Constants.RalratecDistance; } }

    public float CameraAngle { get { return GameContext.Instance.Constants.RalratecAngle; } }

    public Transform FocusTarget { get { return transform; } }

    protected override void Init() { }

    public void MarkAsSelected()
    {
        
    }

    public void MarkAsNotSelected()
    {
        
    }

    private void LateUpdate()
    {
        if (!_trackingFinger)
        {
            // Without finger tracking, the target is the pose the animation just set, so a look in
            // progress winds back to the animated pose.
            _headTargetRotation = _headBone.localRotation;
        }
        if (_headIsLooking)
        {
            // Starting from last frame's result rather than the animated pose keeps the head's
            // motion continuous. RotateTowards caps each frame's turn at _maxHeadMovementSpeed
            // degrees, regardless of frame time.
            _headBone.localRotation = Quaternion.RotateTowards(_previousHeadRotation, _headTargetRotation, _maxHeadMovementSpeed);
            // The look ends once the head has caught up with the animated pose.
            if (!_trackingFinger && _headBone.localRotation == _headTargetRotation)
            {
                _headIsLooking = false;
            }
        }
        _previousHeadRotation = _headBone.localRotation;

        if (_freezeInRandomFrame)
        {
            _freezeInRandomFrame = false;
            // The random freeze is deferred to LateUpdate and runs once, then the flag clears.
            SetToRandomFrame();
        }
    }

    public void SetMood(Mood mood)
    {
        _ralratecRenderer.SetLiteMood(Mood);
    }

    public void PlayIdleAnimation()
    {
        _ralratecRenderer.animator.SetTrigger("Idle");
    }

    public void Rebind()
    {
        _ralratecRenderer.animator.Rebind();
    }

    public void FreezeInRandomPosition()
    {
        _freezeInRandomFrame = true;
    }

    public void Pause(bool value)
    {
        if (value)
        {
            _ralratecRenderer.animator.speed = 0f;
        }
        else
        {
            _ralratecRenderer.animator.speed = 1f;
        }
    }

    public void CreateOutfit(GameObject wearablePrefab)
    {
        if (wearablePrefab == null)
        {
            Debug.LogWarning("Outfit is null");
            return;
        }

        GameObject outfit = GameObject.Instantiate(wearablePrefab) as GameObject;
        outfit.name = "Outfit";
        outfit.transform.SetParent(_wearableContainer, false);

        // The renderer comes from the outfit root or, failing that, a child. With neither, the
        // outfit stays but keeps its prefab layers, and SetOutfit will only warn.
        mOutfitRenderer = outfit.GetComponent<Renderer>();

        if (mOutfitRenderer == null)
        {
            mOutfitRenderer = outfit.GetComponentInChildren<Renderer>();
            if (mOutfitRenderer == null)
            {
                return;
            }
        }

        // Outfit objects take this actor's layer, so layer masks that include the actor include
        // the outfit too.
        SetLayer(outfit.transform, gameObject.layer);
    }

    public void SetOutfit(bool unlocked)
    {
        if (mOutfitRenderer == null)
        {
            Debug.LogWarning("Warning: Renderer for Ralratec outfit is null");
            return;
        }

        // Locked outfits get 0.9 alpha and the renderer tint; unlocked ones are fully opaque with
        // the tint cleared.
        float alpha = 1f;
        if (!unlocked)
        {
            alpha = 0.9f;
            _ralratecRenderer.SetTint(true);
        }
        else
        {
            _ralratecRenderer.SetTint(false);
        }


        for (int j = 0; j < mOutfitRenderer.materials.Length; ++j)
        {
            // Only materials with a _Color property are faded.
            if (mOutfitRenderer.materials[j].HasProperty("_Color"))
            {
                Color tempColor = mOutfitRenderer.materials[j].color;
                tempColor.a = alpha;
                mOutfitRenderer.materials[j].color = tempColor;
            }
        }

        _ralratecRenderer.SetTransparency(alpha);
    }

    public void SetRalratecTint(Color color)
    {
        _ralratecRenderer.SetTint(color);
    }

    private void SetLayer(Transform item, int layer)
    {
        item.gameObject.layer = layer;
        for (int i = 0; i < item.childCount; ++i)
        {
            SetLayer(item.GetChild(i), layer);
        }
    }

    private void SetToRandomFrame()
    {
        // A normalized time from 0 to 1 picks a random point in IdleSwaying on layer 0. Speed 0
        // holds it there until Pause(false) or another speed change.
        float _randomOffset = UnityEngine.Random.Range(0f, 1f);
        _ralratecRenderer.animator.Play("IdleSwaying", 0, _randomOffset);
        _ralratecRenderer.animator.speed = 0f;
    }
}
