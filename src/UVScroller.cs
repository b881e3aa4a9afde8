/*
 * Scrolls the renderer's main texture offset each frame at UScrollSpeed and VScrollSpeed units per
 * second, wrapping each coordinate back into the range -1 to 1.
 */
using UnityEngine;

public class UVScroller : MonoBehaviour
{
	public float UScrollSpeed;
	public float VScrollSpeed;
	
	private Renderer mRenderer;
	private float mUVal;
    private float mVVal;

    // Use this for initialization
	void Start ()
	{
		mRenderer = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		mUVal += Time.deltaTime * UScrollSpeed;
		mVVal += Time.deltaTime * VScrollSpeed;
		
		// Loops cover a frame step larger than one unit.
		while (mUVal > 1)
		{
			mUVal -= 1;
		}
		
		while (mUVal < -1)
		{
			mUVal += 1;
		}
		
		while (mVVal > 1)
		{
			mVVal -= 1;
		}
		
		while (mVVal < -1)
		{
			mVVal += 1;
		}
		
		mRenderer.material.mainTextureOffset = new Vector2(mUVal, mVVal);
	}
}
