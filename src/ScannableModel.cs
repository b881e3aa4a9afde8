/*
 * Scannable carrying a model GameObject; item and plush scannables extend it.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "Hanazuki/ScannableModel" )]
public class ScannableModel : Scannable {
	public GameObject model;
}
