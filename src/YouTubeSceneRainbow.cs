/*
 * Pulses a glow: enabling picks random phases, then each frame alpha swings 0.6 to 1.0 and scale
 * 0.9 to 1.1 on the same sine, stepped per frame.
 */
using UnityEngine;

public class YouTubeSceneRainbow : MonoBehaviour {

	public CanvasGroup GlowAlpha;
	public GameObject Glow;

	float glowScaleAngle = 0f;
	float glowAlphaAngle = 0f;

    public void OnEnable()
    {
		glowScaleAngle = Random.Range(0f,Mathf.PI * 2);
		glowAlphaAngle = Random.Range(0f,Mathf.PI * 2);
    }

	public void Update () 
	{
		GlowAlpha.alpha = 0.8f + (Mathf.Sin(glowScaleAngle)*0.2f);
		float s = 1f + (Mathf.Sin(glowScaleAngle)*0.1f);
		Glow.transform.localScale = new Vector3(s,s,1f);
		glowAlphaAngle += 0.1f;
		glowScaleAngle += 0.05f;
	}
}
