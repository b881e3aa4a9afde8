/*
 * Sprite scannable with a mood and a rarity that defaults to 1.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "Hanazuki/ScannableTreasure", order = 1 )]
public class ScannableTreasure : ScannableSprite {
    public Mood mood;
    public float rarity = 1;
}
