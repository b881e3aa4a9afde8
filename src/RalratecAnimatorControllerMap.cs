/*
 * Pairs moods with animator override controllers and looks one up by mood.
 */
using UnityEngine;

[System.Serializable]
public class AnimatorControllerPair
{
    public Mood mood;
    public AnimatorOverrideController animatorOverrideController;
}

[CreateAssetMenu(menuName = "Hanazuki/RalratecAnimatorControllerMap", order = 1)]
public class RalratecAnimatorControllerMap : ScriptableObject
{
    public AnimatorControllerPair[] animatorControllers;

    /// <summary>
    /// Returns the first pair whose mood matches, so a mood listed twice resolves to its earlier
    /// pair; null when none matches.
    /// </summary>
    public AnimatorOverrideController GetAnimatorOverrideController(Mood mood)
    {
        for (int i = 0; i < animatorControllers.Length; ++i)
        {
            if (animatorControllers[i].mood == mood)
            {
                return animatorControllers[i].animatorOverrideController;
            }
        }

        return null;
    }
}
