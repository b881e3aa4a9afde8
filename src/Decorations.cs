/*
 * Finds decoration fruit models and animation clips by matching asset names.
 */
using UnityEngine;

[CreateAssetMenu( fileName = "New Decorations", menuName = "Hanazuki/Decorations" )]
public class Decorations : ScriptableObject {
    [SerializeField]
    [Tooltip("Decoration models. Mood, type, and level are inferred from model names.")]
    private GameObject[] _decorationModels;

    [SerializeField]
    [Tooltip( "Optional animation clips matching decorations. Based on naming" )]
    private AnimationClip[] _decorationAnimationClips;

    public GameObject GetFruitmodel(Mood mood)
    {
        // Drops the mood name's first letter, so FeistyFury searches for "eistyFury", which either
        // case of F matches. The rest of the test is case-sensitive, and the first model ending in
        // "fruit" wins.
        string moodName = mood.ToString().Substring(1);

        foreach (GameObject g in _decorationModels)
        {
            if (g.name.EndsWith("fruit") && g.name.Contains(moodName))
            {
                return g;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the clip whose name equals the prefab's name exactly, or null.
    /// </summary>
    public AnimationClip GetAnimationClip( GameObject decorationPrefab )
    {
        foreach ( AnimationClip clip in _decorationAnimationClips ) {
            if ( clip.name == decorationPrefab.name ) {
                return clip;
            }
        }

        return null;
    }
}
