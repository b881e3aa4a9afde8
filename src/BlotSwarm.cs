/*
 * Creates ten blots at startup, each with a randomly picked sprite and a reference to the area
 * rect and this object's rect, and updates every blot once per frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlotSwarm : MonoBehaviour 
{
	public Sprite [] blotSprites;
	public RectTransform areaRect;

	private List <Blot> blotList;

	void Start () 
	{
		this.blotList = new List <Blot> ();

		for(int i = 0; i < 10; i++)
		{
			// The integer Range excludes its upper bound, so the index always falls inside
			// blotSprites.
			Blot blot = new Blot(this.blotSprites[UnityEngine.Random.Range(0,blotSprites.Length)], this.areaRect, this.gameObject.GetComponent<RectTransform>());
			this.blotList.Add(blot);
		}

	}
	
	void Update () {
		for(int i = 0; i < this.blotList.Count; i++)
		{
			Blot blot = (Blot)this.blotList[i];
			blot.Update();
		}
	}
}
