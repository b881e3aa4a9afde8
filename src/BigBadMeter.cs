/*
 * Drives the big bad health meter in the HUD. A colored fill grows across a fixed 900-unit width
 * as the first big bad loses hit points, and the tentacle strip sits at the fill's leading edge.
 * Showing the meter for a fresh big bad plays an opening tween. A big bad that already has damage,
 * such as one loaded from a save, skips the tween and jumps the target width to match. Damage and
 * defeat events from the shared event bus set the target width, and Update eases the visible fill
 * toward it every frame.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

#region BigBadMeter
public class BigBadMeter : HudElement
{
    /**
     * set this:
     * 
     * container for BB meter - animates in as a whole
     */
    public Transform meterContainer;

    /**
     * sprite prefab for color fill
     */
    public GameObject colorFillPrefab;

    /**
     * sprite for character meter
     */
    public GameObject meter;

    /**
     * container for attack charms  
     */
    public BigBadMeterTentacles tentacles;

    /** 
     * the clear fill
     */
    public RectTransform bigBadFill;

    /**
     * rainbow animate
     */
    public Image rainbowFill;

    /**
     * the big bad currently shown
     */
    private BigBadModel model;



    /// <summary>
    /// Mood of the newest color segment, compared on each damage event to decide whether a new
    /// segment is needed.
    /// </summary>
    private Mood currMood;

    private GameObject currColor;

    /// <summary>
    /// Every color segment created since the last reset, kept so that KillColors can destroy them.
    /// </summary>
    private List<GameObject> colorList;

    private float currColorTargetWidth;

    private float currColorWidth;

    private bool _initialized;

    private float meterWidth = 900;

    private bool mOpening;

    private BasicTween openTween;

    /// <summary>
    /// Creates the list and subscribes to the damage and defeat events only once, however many
    /// times the meter is shown.
    /// </summary>
    private void EnsureInitialized()
    {
        if (!_initialized)
        {
            this.colorList = new List<GameObject>();

            GameContext.Instance.EventBus.OnBigBadDamaged.Subscribe(OnBigBadDamaged);
            GameContext.Instance.EventBus.OnBigBadDefeated.Subscribe(OnBigBadDefeated);

            this._initialized = true;
        }
    }

    protected override bool OnModeChange(HeadsUpDisplay.Mode mode, bool showing)
    {
        // The meter stays hidden when no big bad exists, even if the HUD mode would show it.
        showing = showing && (GameContext.Instance.WorldModel.BigBads.Count > 0);

        if (showing)
        {
            // There is an actual big bad
            this.model = GameContext.Instance.WorldModel.BigBads[0];

            EnsureInitialized();

            // Zero damage means full hit points, which is treated as a fresh big bad.
            if (GetBigBadDamage() == 0)
            {
                // New
                this.tentacles.Open();

                this.currColor = null;
                this.mOpening = true;
                // Tweens the open width from 0 to meterWidth over 1.5 seconds with a 0.25 delay,
                // consumed frame by frame in Update.
                this.openTween = new BasicTween(0, meterWidth, 1.5f, Ease.ExpoEaseOut, 0.25f);

                KillColors();

                rainbowFill.gameObject.SetActive(true);
            }
            else
            {
                // Loading from save
                rainbowFill.gameObject.SetActive(false);
                mOpening = false;
                openTween = null;

                // The restored segment takes its color from the tree tile the camera is locked on.
                // If no tile is locked, no segment is created and Update leaves the fill alone.
                TreeTile ttile = CameraManager.Instance.LockedOnObject as TreeTile;
                if (ttile != null)
                {
                    this.ChangeMood(ttile.Mood);
                }

                // For example, half the hit points gone gives 0.5 * 900 = 450.
                this.currColorTargetWidth = GetBigBadDamage() * this.meterWidth;
            }
        }

        return showing;
    }

    /// <summary>
    /// Starts a new color segment for the given mood. It is added first among its siblings so it
    /// draws behind the rest, and it grows from zero width toward whatever target is set next.
    /// </summary>
    private void ChangeMood(Mood mood)
    {
        this.currMood = mood;
        this.currColor = GameObject.Instantiate(this.colorFillPrefab);
        this.colorList.Add(this.currColor);
        Image colorRenderer = this.currColor.GetComponent<Image>();
        colorRenderer.color = MoodColors.GetColor(currMood);

        this.currColor.transform.SetParent(this.meterContainer);

        this.currColor.transform.localScale = this.meterContainer.localScale;
        this.currColor.transform.localPosition = Vector3.zero;
        this.currColor.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        this.currColor.transform.SetAsFirstSibling();

        this.currColorTargetWidth = 0;
        this.currColorWidth = 0;
    }

    /// <summary>
    /// A change of target garden mood starts a new colored segment rather than recoloring the
    /// current one.
    /// </summary>
    private void OnBigBadDamaged(BigBadModel model)
    {
        this.model = model;

        Mood moodGarden = model.TargetMoodGarden.Mood;

        if (this.currMood != moodGarden || this.currColor == null)
        {
            this.ChangeMood(moodGarden);
        }

        // Any damage cuts the opening tween short, so the tween and the fill do not both move the
        // tentacles.
        OnOpenComplete();

        // Tentacle extension
        this.currColorTargetWidth = GetBigBadDamage() * this.meterWidth;
        tentacles.Attack();
    }

    /// <summary>
    /// Returns the fraction of hit points lost, from 0 to 1. With 100 base and 25 current it gives
    /// (100 - 25) / 100 = 0.75.
    /// </summary>
    private float GetBigBadDamage()
    {
        float baseHp = GameContext.Instance.Constants.BigBadHitPoints;
        float currHp = this.model.HitPoints;

        float amountHealed = (baseHp - currHp) / baseHp;

        return amountHealed;
    }

    public void Update()
    {
        if (this.mOpening && openTween != null)
        {
            float diff = openTween.Update();
            // During the opening the tentacles slide from the right end toward the left as the
            // clear fill widens behind them.
            tentacles.GetComponent<RectTransform>().anchoredPosition = new Vector2(meterWidth - diff, 0);
            bigBadFill.sizeDelta = new Vector2(diff, 100);

            if (openTween.IsComplete)
            {
                OnOpenComplete();
            }
        }

        if (this.currColor != null)
        {
            // Eases 20% of the remaining gap each frame. With a target of 675 and a current width
            // of 0, the width becomes 135, then 243, and so on.
            this.currColorWidth += (this.currColorTargetWidth - this.currColorWidth) * 0.2f;

            this.currColor.GetComponent<RectTransform>().sizeDelta = new Vector2(this.currColorWidth, 100);
            // The tentacles and the clear fill use the target width rather than the eased width,
            // so they snap to place while the color catches up.
            tentacles.GetComponent<RectTransform>().anchoredPosition = new Vector2(this.currColorTargetWidth, 0);

            bigBadFill.sizeDelta = new Vector2(meterWidth - this.currColorTargetWidth, 100);
        }


    }

    private void OnOpenComplete()
    {
        rainbowFill.gameObject.SetActive(false);
        mOpening = false;
        openTween = null;
    }

    /// <summary>
    /// Updates only the target width and retracts the tentacles. No new color segment is made.
    /// </summary>
    private void OnBigBadDefeated(BigBadModel model)
    {
        // only update the color, and kill the tentacles
        this.currColorTargetWidth = GetBigBadDamage() * this.meterWidth;
        tentacles.Kill();
    }

    private void KillColors()
    {
        if (this.colorList == null) return;

        // Walks backward so that RemoveAt does not shift the entries that are still to be visited.
        for (int i = this.colorList.Count - 1; i > -1; i--)
        {
            GameObject go = this.colorList[i];
            colorList.RemoveAt(i);
            GameObject.Destroy(go);
        }
    }
}
#endregion
