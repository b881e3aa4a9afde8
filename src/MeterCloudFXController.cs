/*
 * Spawns seven cloud dots under this object and gives each a share of the half-circle fan and the
 * same radius.
 */
using UnityEngine;

public class MeterCloudFXController : MonoBehaviour
{
	public GameObject CloudDotPrefab;

	private const int CLOUD_COUNT = 7;
	private const float MIN_RADIUS = 100;
	private const float MAX_RADIUS = 120;

	public void Init()
	{
		// i / 6 gives 0, 1/6 up to 1, so the dots sit 30 degrees apart from 0 to -180 degrees.
		for (int i = 0; i < CLOUD_COUNT; i++)
		{
			GameObject dot = Instantiate(CloudDotPrefab);
			dot.transform.SetParent(transform);
			dot.transform.localScale = transform.localScale;
			dot.transform.localPosition = new Vector3(0, 0, 0);

			MeterCloudDot dotScript = dot.GetComponent<MeterCloudDot>();

			// At this moment we hardcode the radius
			dotScript.Init((float)i / (CLOUD_COUNT - 1), MIN_RADIUS);
		}
	}
}
