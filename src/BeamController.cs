using UnityEngine;

/// <summary>
/// All the code in this class is a bit weird.
/// Mostly because we do not know which way the beam might
/// face at the start of each animation, and it changes every loop.
/// </summary>
public class BeamController : MonoBehaviour
{
	private Animator animator;

	private void Awake()
	{
		this.animator = GetComponent<Animator>();
		RandomizeDirection();
		StopBeamAnimation();
	}

	private void OnEnable()
	{
		RandomizeDirection();
		StopBeamAnimation();
		// Emission starts after a random delay of 0 to 1 second, so beams enabled together do not
		// emit in step.
		Invoke("PlayBeamAnimation", Random.Range(0f,1f));
	}

	/// <summary>
	/// Reset runs in the editor when the component is added or reset.
	/// </summary>
	private void Reset()
	{
		RandomizeDirection();
	}

	public void StopBeamAnimation()
	{
		if(!gameObject.activeInHierarchy)
		{
			return;
		}

		this.animator.SetBool("Emit", false);
	}

	public void PlayBeamAnimation()
	{
		if(!gameObject.activeInHierarchy)
		{
			return;
		}

		this.animator.SetBool("Emit", true);
	}

	/// <summary>
	/// Called on the last frame of the beam animation, so each loop starts at a new angle.
	/// </summary>
	public void OnBeamFinishAnimation()
	{
		// Last frame of animation - change direction.
		RandomizeDirection();

	}

	private void RandomizeDirection()
	{
		// Only the X angle is random, from 0 to 360 degrees. Y and Z stay fixed at 270 and 90.
		this.transform.localRotation = Quaternion.Euler(Random.Range(0f, 360f), 270f, 90f);
	}
}
