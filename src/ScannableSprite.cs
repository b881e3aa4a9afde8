/*
 * Scannable carrying a sprite image; treasure scannables extend it.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "Hanazuki/ScannableSprite" )]
public class ScannableSprite : Scannable {
	public Sprite image;
}
