/*
 * Animates the tentacle strip at the edge of the big bad meter. Start builds one floating tentacle
 * per sprite in shuffled order, and Update moves them and eases the strip's horizontal scale
 * toward a target. Attack sets the scale down so it eases back, while Kill and Open set the target
 * to zero or to the default width.
 */
using UnityEngine;
using System.Collections.Generic;

public class BigBadMeterTentacles : MonoBehaviour {

	public Sprite[] blotSprites;
	public Sprite[] tentacleSprites;
	public RectTransform tentacleContainer;

	private List <BigBadUITentacle> tentacles;

	private RectTransform rect;
	private float scaleX;
    private bool _bigBadDefeated;

	/// <summary>
	///  the "default" size of the attack animation.
	/// </summary>
	private float targetScaleX = 0.35f;

	/// <summary>
	/// The sprite array is shuffled in place before the tentacles are built, so the vertical order
	/// varies from one run to the next.
	/// </summary>
	void Start () 
	{
		this.rect = this.gameObject.GetComponent<RectTransform>();
		this.tentacles = new List <BigBadUITentacle>();
		
		Shuffle(tentacleSprites);


		for(int i = 0; i < tentacleSprites.Length; i++)
		{
			// Spaces the tentacles evenly up the container. With a height of 200 and 4 sprites
			// they start at 0, 50, 100 and 150.
			BigBadUITentacle tentacle = new BigBadUITentacle(tentacleSprites[i], this.tentacleContainer, this.tentacleContainer.sizeDelta.y * ((float)i / tentacleSprites.Length));
			this.tentacles.Add(tentacle);
		}

		scaleX = 0.25f;
        _bigBadDefeated = false;
	}

	/// <summary>
	/// Fisher–Yates shuffle: each slot swaps with a random slot at or after it, and Range's upper
	/// bound is exclusive.
	/// </summary>
	private void Shuffle(Sprite [] sprites)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            Sprite temp = sprites[i];
            int randomIndex = Random.Range(i, sprites.Length);
            sprites[i] = sprites[randomIndex];
            sprites[randomIndex] = temp;
        }
    }
	
	void Update () 
	{
		for (int t = 0; t < this.tentacles.Count; t++)
		{
			BigBadUITentacle tentacle = (BigBadUITentacle)this.tentacles[t];
			tentacle.Update();
		}

		// Attack Animationating
		this.rect.localScale = new Vector3(scaleX,0.35f,1);
		// Moves scaleX 20% of the way toward the target each frame. The change is per frame, not
		// per second.
		scaleX += ( targetScaleX - scaleX) * 0.2f;
	}

	public void Attack()
	{
		// Dropping below the 0.35 target makes the strip snap narrower and then ease back out,
		// which is what shows as a hit.
		this.scaleX = 0.2f; // The actual animationating is done in update()
	}

	public void Kill()
    {
        _bigBadDefeated = true;
        targetScaleX = 0.0f;
	}
    
	public void Open()
    {
        _bigBadDefeated = false;
        targetScaleX = 0.35f;
	}
}
