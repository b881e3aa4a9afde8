/*
 * Base class for hide-and-seek tiles. Unity's Update forwards to the OnUpdate hook. Remove clears
 * the active and collected flags, deletes the tile model through the event bus, calls the OnRemove
 * hook and then the base Tile removal. Subclasses fill in the empty hooks and share the _active,
 * _collected and _canTap flags and the camera framing properties used for selection.
 */
using UnityEngine;

using System.Collections;

public class HideSeekTile : Tile, Selectable
{
    [SerializeField]
    protected Animator _animator;
    [SerializeField]
    protected Transform _meshTransform;

    protected SelectInterfaceInfo _selectInfo;
    protected bool _active;
    protected bool _collected;
    protected bool _canTap;

    public Transform FocusTarget { get; set; }
    public float CameraDistance { get; set; }
    public float CameraAngle { get; set; }

    /// <summary>
    /// Null when the tile model is not a HideSeekModel.
    /// </summary>
    public HideSeekModel Model { get { return TileModel as HideSeekModel; } }
    public bool IsActive { get { return _active; } }

    public virtual void Update()
    {
        OnUpdate();
    }

    public virtual void HandleOnTap()
    {}

    public override void Remove()
    {
        _active = false;
        _collected = false;

        // The model is deleted before OnRemove runs, so subclass cleanup sees a tile whose model
        // is already gone.
        TileModel.Delete(GameContext.Instance.EventBus);

        OnRemove();
        base.Remove();
    }

    public virtual void MarkAsSelected()
    {}

    public virtual void MarkAsNotSelected()
    {}

    protected virtual void OnUpdate()
    {}

    protected virtual void OnRemove()
    {}

    protected virtual void HandleOnCollect()
    {}

    protected IEnumerator PlayTillEndOfClip(string trigger, int layer, float percent = 1f)
    {
        _canTap = false;
        _animator.SetTrigger(trigger);
        float time = Time.realtimeSinceStartup;
        float delay = -1f;

        // Reading the state only after the end of a frame gives the animator a chance to process
        // the trigger first.
        yield return new WaitForEndOfFrame();

        AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(layer);
        if (delay == -1f)
        {
            // percent scales the clip length: a 2 s clip with percent 0.5 keeps taps disabled for
            // 1 s of real time.
            delay = info.length * percent;
        }

        while (Time.realtimeSinceStartup - time < delay)
        {
            yield return null;
        }

        _canTap = true;
    }

    private IEnumerator Fade(float value, float time)
    {
        if (!_meshTransform || Mathf.Approximately(0f, time))
            yield break;

        Material mat = _meshTransform.GetComponentInChildren<MeshRenderer>().material;
        if (!mat)
        {
            Debug.LogWarning("Unable to fade object, no material found");
            yield break;
        }

        Color color = mat.color;
        // Alpha moves linearly from its current value to value. From 1 to 0 over 2 s, it reaches
        // 0.75 after 0.5 s.
        float startValue = color.a;
        float diffTo = value - color.a;

        if (Mathf.Approximately(0f, diffTo))
            yield break;

        float startTime = Time.realtimeSinceStartup;
        float percent = 0f;

        while (percent < 1f)
        {
            percent = (Time.realtimeSinceStartup - startTime) / time;
            if (percent > 1f)
                percent = 1f;

            color.a = startValue + diffTo * percent;
            mat.color = color;
            yield return null;
        }
    }
}
