/*
 * Mirrors a tree tile's mood on the bracelet. UpdateView enables tapping and sets the bracelet
 * override color from TreeTile.Mood, and OnRemove clears that override. TreeTile must be assigned
 * before UpdateView, or only a warning is logged.
 */
using UnityEngine;

using System.Collections;

public class HideSeekDemonTile : HideSeekTile
{
    [SerializeField]
    private MeshRenderer _renderer;

    public TreeTile TreeTile { get; set; }

    public override void UpdateView()
    {
        // Tapping is enabled even when TreeTile is missing and the color step is skipped.
        _canTap = true;
        if (TreeTile == null)
        {
            Debug.LogWarning("Warning: HideSeekDemonTile treeTile is null - do not forget to set this");
            return;
        }

        SetBraceletColorFromMood(TreeTile.Mood);
    }

    public override void HandleOnTap()
    {
        Debug.Log("Demon tile tapped");
    }

    protected override void OnUpdate()
    {
        if (!_active)
            return;

    }

    protected override void OnRemove()
    {
        _active = false;
        BraceletInteractionEffectController.OverrideColor = null;
    }

    private void SetBraceletColorFromMood(Mood mood)
    {
        BraceletInteractionEffectController.OverrideColor = MoodColors.GetColor(mood);
    }

    private void FadeColors()
    {
    }

    private IEnumerator FadeColor(Material material, Color startColor, Color endColor, float time)
    {
        // A zero duration returns at once, so the percent below never divides by zero.
        if (Mathf.Approximately(0f, time))
            yield break;

        float startTime = Time.realtimeSinceStartup;
        float percent = 0f;

        while (percent < 1f)
        {
            // Progress uses unscaled real time, so it does not depend on timeScale. With time 2,
            // after 0.5 s percent is 0.25.
            percent = (Time.realtimeSinceStartup - startTime) / time;
            if (percent > 1f)
                percent = 1f;

            material.color = Color.Lerp(startColor, endColor, percent);
            yield return null;
        }
    }
}
