using UnityEngine;

/// <summary>
/// A fruit hanging from a plant's attachment point. Its renderers take the fruit colour of its
/// mood whenever the model is set.
/// </summary>
public class FruitTile : Tile
{
	public override void UpdateView()
	{
		base.UpdateView();

		if (TileModel == null)
		{
			return;
		}

		Color fruitColor = MoodColors.GetFruitColor(Mood);
		foreach (Renderer fruitRenderer in GetComponentsInChildren<Renderer>())
		{
			// Accessing material copies it per renderer, so only this fruit is tinted.
			fruitRenderer.material.color = fruitColor;
		}
	}
}
