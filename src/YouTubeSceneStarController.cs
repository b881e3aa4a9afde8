/*
 * Keeps a pool of 30 twinkle objects made in Init, shows 10 at once, then adds one every 0.25
 * seconds at a random spot with a random mood color. Twinkles whose isRunning turned false go back
 * to the pool each frame. When the pool is empty, nothing is added and a message is logged. Update
 * does nothing before Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class YouTubeSceneStarController : MonoBehaviour 
{
	public GameObject TwinklePrefab;

	const float ADD_TWINKLE_DELAY = 0.25f;
	float addTwinkleDelay = 0f;

	List<YouTubeSceneStarTwinkle> twinklePool;
	List<YouTubeSceneStarTwinkle> activeTwinkles;

	public void Init()
	{
		twinklePool = new List<YouTubeSceneStarTwinkle> ();
		activeTwinkles = new List<YouTubeSceneStarTwinkle> ();

		//Create 30 in the pool
		for (int i = 0; i < 30; i++) 
		{
			var newTwinkle = GameObject.Instantiate(TwinklePrefab) as GameObject;
			newTwinkle.transform.SetParent( this.transform );
			newTwinkle.gameObject.SetActive(false);
			YouTubeSceneStarTwinkle newStarTwinkle = newTwinkle.GetComponent<YouTubeSceneStarTwinkle>();
			newStarTwinkle.Init ();
			twinklePool.Add ( newStarTwinkle );
		}

		//Add 10 of them right away
		for (int i = 0; i < 10; i++) {
			AddTwinkle ();
		}
	}

	public void Update()
	{
		if (twinklePool == null || activeTwinkles == null) {
			return;
		}

		// The counter can go below zero between frames, but at most one twinkle is added per
		// frame.
		if (addTwinkleDelay <= 0) {
			AddTwinkle ();
			addTwinkleDelay = ADD_TWINKLE_DELAY;
		}
		addTwinkleDelay -= Time.deltaTime;

		UpdateActiveTwinkles ();
	}

	void UpdateActiveTwinkles()
	{
		for (int i = 0; i < activeTwinkles.Count; i++) 
		{
			var currTwinkle = activeTwinkles [i];
			if (!currTwinkle.isRunning) {
				activeTwinkles.RemoveAt (i);
				twinklePool.Add (currTwinkle);
				// Stepping back keeps the element that shifted into this index from being skipped.
				i--;
			}
		}
	}

	void AddTwinkle()
	{
		var newTwinkle = GetTwinkle ();
		if (newTwinkle != null) {
			activeTwinkles.Add (newTwinkle);
			var rt = this.GetComponent<RectTransform> ();
			var w = rt.rect.width;
			var h = rt.rect.height;
			float randX = Random.Range (-w / 2, w / 2);
			float randY = Random.Range (-h / 2, h / 2);
			newTwinkle.transform.localPosition = new Vector3 (randX, -randY, 0);
			newTwinkle.Play( MoodColors.GetRandomMoodColor() );
		} else {
			Debug.Log ("Twinkle Pool is Empty! Pool Count: " + twinklePool.Count + " Active Count: " + activeTwinkles.Count);
		}
	}

	YouTubeSceneStarTwinkle GetTwinkle()
	{
		YouTubeSceneStarTwinkle twinkle = null;
		if (twinklePool.Count > 0) {
			// Takes the oldest returned twinkle first.
			twinkle = twinklePool [0];
			twinklePool.RemoveAt (0);
		}
		return twinkle;
	}
}
