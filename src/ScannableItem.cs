/*
 * ScannableModel with nothing added, under its own asset menu entry.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "Hanazuki/ScannableItem", order = 1 )]
public class ScannableItem : ScannableModel {
}
