using UnityEngine;

/// <summary>
/// Model scannable with a mood; isRalratec separates the two kinds of plush.
/// </summary>
[CreateAssetMenu( menuName = "Hanazuki/ScannablePlush", order = 1 )]
public class ScannablePlush : ScannableModel {
	public Mood mood;
	public bool isRalratec;
}
