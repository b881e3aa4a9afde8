/*
 * Drives a plant tile's visuals: fruit attachment points posed from a TreeConfig, a tap animation,
 * and timed fades of the material's _Saturation property. UpdateAttachmentPoints also subscribes
 * to big-bad and foliage-sickness events, which fade saturation to 0.5 and back to 1, and Remove
 * drops those subscriptions. SetMaterial must be called before any fade or pulse, since each one
 * reads and writes that material.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages the visual aspect of the plant, mostly its many attachments and have them react to particular events
/// </summary>
public class PlantTile : Tile {
    public Transform MeshRoot;

    [SerializeField]
    private Animator _animator;

    /// <summary>
    /// Grows but never shrinks, and index i follows config.FruitPlacements[i].
    /// </summary>
    List<Transform> _attachmentPoints = new List<Transform>();

    private Material _material;
    /// <summary>
    /// The running pulse coroutine, kept so a new pulse or StopPulse can stop it; null when no
    /// pulse runs.
    /// </summary>
    private IEnumerator _pulse;
    private float _startSaturation;

    private void Update() {
        // In debug builds, pressing 9 ends the pulse, or logs a warning if none is running.
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Alpha9)) {
            StopPulse();
        }
    }

	/// <summary>
	/// Update the visuals.
	/// </summary>
    public override void UpdateView() {
        base.UpdateView();
    }

    public void UpdateAttachmentPoints(TreeConfig config) {
        // add some points if we have none. We don't support removing points
        // (losing fruit) right now since it does not make much sense anymore.
        for (int i = _attachmentPoints.Count; i < config.FruitPlacements.Count; i++) {
            GameObject point = new GameObject("Fruit attachment point " + i);
            point.transform.parent = MeshRoot;
            _attachmentPoints.Add(point.transform);
        }

        // position the points
        for (int i = 0; i < config.FruitPlacements.Count; i++) {
            TreeConfig.FruitPlacement placement = config.FruitPlacements[i];
            _attachmentPoints[i].localPosition = placement.Position;
            _attachmentPoints[i].localRotation = placement.Rotation;
        }

        HZViewEventBus.Instance.OnBigBadSpawned.Subscribe(EnterBigBad);
        HZViewEventBus.Instance.OnBigBadDefeated.Subscribe(ExitBigBad);
        HZViewEventBus.Instance.OnFoliageSickChange.Subscribe(SicknessChanged);
    }

    public override void Remove() {
        HZViewEventBus.Instance.OnBigBadSpawned.Unsubscribe(EnterBigBad);
        HZViewEventBus.Instance.OnBigBadDefeated.Unsubscribe(ExitBigBad);
        HZViewEventBus.Instance.OnFoliageSickChange.Unsubscribe(SicknessChanged);
        base.Remove();
    }

    public void SetMaterial(Material mat) {
        _material = mat;
    }

    /// <summary>
    /// Returns the first point with nothing parented under it, or null when every point has a child
    /// or none exist.
    /// </summary>
    public Transform GetFirstFruitAttachment() {
        return _attachmentPoints.Find(
            x => x.childCount == 0
        );
    }

    public void ReactToTap() {
        _animator.SetTrigger("Tapped");
    }

    public void SaturateTo(float value, float time) {
        StartCoroutine(FadeToSaturation(value, time));
    }

    public void StartPulse(float lower, float higher, float time, int pingpong=-1) {
        if(_pulse != null) {
            StopCoroutine(_pulse);
            _pulse = null;
        }

        // Captured here so StopPulse can fade back to this value.
        _startSaturation = _material.GetFloat("_Saturation");

        _pulse = PulseSaturation(lower, higher, time, pingpong);
        StartCoroutine(_pulse);
    }

    public void StopPulse() {
        if(_pulse == null) {
            Debug.LogWarning("Warning: Cannot stop pulse because it is not active");

            return;
        }

        StopCoroutine(_pulse);
        _pulse = null;

        // Returns over half a second to the saturation recorded by StartPulse.
        StartCoroutine(FadeToSaturation(_startSaturation, 0.5f));
    }

    void SicknessChanged(Mood mood, bool isSick) {
        // Events for other moods are ignored; Mood comes from the tile model.
        if (mood != Mood) {
            return;
        }

        if (isSick) {
            // Fades started here and in SaturateTo are not tracked, so they can overlap each other
            // or a pulse.
            StartCoroutine(FadeToSaturation(0.5f, 1.0f));
        } else {
            StartCoroutine(FadeToSaturation(1.0f, 1.0f));
        }
    }

    void EnterBigBad( BigBadActor bb ) {
		StartCoroutine( FadeToSaturation( .5f, 1f ) );
	}

	void ExitBigBad( BigBadActor bb ) {
		StartCoroutine( FadeToSaturation( 1f, 1f ) );
	}

    IEnumerator FadeToSaturation( float to, float time ) {
        float start = _material.GetFloat( "_Saturation" );

        float diff = to - start;

        if ( Mathf.Approximately( 0, diff ) ) {
            yield break;
        }

        // Uses real time, so the fade ignores Time.timeScale. With start 1, target 0.5 and time 1,
        // percent is 0.5 after 0.5 s, giving 0.75; clamping makes the last frame land on the
        // target.
        float startTime = Time.realtimeSinceStartup;
        float percent = 0;
        while ( percent < 1 ) {
            percent = ( Time.realtimeSinceStartup - startTime ) / time;
            if ( percent > 1 ) {
                percent = 1;
            }

            float current = start + diff * percent;

			_material.SetFloat( "_Saturation", current );

            yield return null;
        }
    }

    IEnumerator PulseSaturation( float low, float high, float time, int times = -1 ) {
	    int count = 0;
        float start = _material.GetFloat("_Saturation");

	    // count starts at 0 and only grows, so the default times of -1 never matches and the pulse
	    // runs until stopped; times 2 gives two rise-and-fall cycles.
	    while ( count != times ) {
		    yield return StartCoroutine( FadeToSaturation( high, time ) );
		    yield return StartCoroutine( FadeToSaturation( low, time ) );
	        count++;
	    }

        // After a finite count, fades back to the saturation read when this pulse began.
        yield return StartCoroutine(FadeToSaturation(start, time));
    }
}
