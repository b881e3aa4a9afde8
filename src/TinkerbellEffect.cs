/*
 * Animates a sprite that spins into a heading toward an end point while moving outward. Init
 * computes the angle and distance and builds two one-second tweens: a rotation tween with a sine
 * ease-out and a move tween with a sine ease-in. Update applies both each frame and, when the
 * rotation tween finishes, clears the tweens and invokes the completion event.
 */
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// Easing signature; the callers here pass (fraction, 0, 1, 1) to get an eased value, with 0
/// mapping to 0 and 1 mapping to 1.
/// </summary>
public delegate float EaseFuntion(float currentStep, float start, float distance, float totalSteps);
public class TinkerbellEffect: MonoBehaviour
{
	public GameObject RotationContainer;
	public GameObject MoveContainer;

	private BasicTween rotationTween;
	private BasicTween moveTween;

	private float rotationDistance;
	private float distance;
	private int numRotations = 3;

	private float endRotation;

	private TinkerBellEvent OnCompleteEvent;
	private UnityAction<TinkerbellEffect> OnCompleteListener;

	public void Init(Vector3 startPosition, Vector3 endPostion){
		// The angle from start to end in degrees; for example, when the end lies directly to the
		// right, Atan2(0, -d) gives 180, and subtracting 180 leaves 0.
		endRotation = Mathf.Atan2(startPosition.y - endPostion.y, startPosition.x - endPostion.x) * 180 / Mathf.PI - 180;
		// Adds three full turns; for example, a heading of 0 gives 1080 degrees of spin.
		rotationDistance = endRotation + (360 * numRotations);


		rotationTween = new BasicTween(0, rotationDistance, 1, Ease.SineEaseOut);
		distance = Vector3.Distance (startPosition, endPostion);
		moveTween = new BasicTween(0, distance, 1, Ease.SineEaseIn);
		RotationContainer.transform.localPosition = startPosition;
	}

	public void Play(){
		RotationContainer.gameObject.SetActive (true);
	}

	public void Update(){
		if(rotationTween != null){
			RotationContainer.transform.localEulerAngles = new Vector3(0, 0, rotationTween.Update());
			MoveContainer.transform.localPosition = new Vector3 (moveTween.Update (), 0, 0);

			// Only the rotation tween decides completion, and both tweens are cleared so that
			// Update stops driving them.
			if(rotationTween.IsComplete){
				rotationTween = null;
				moveTween = null;

				OnCompleteEvent.Invoke(this);
			}
		}
	}

	public void AddCompleteListener(UnityAction<TinkerbellEffect> listener){
		// Each call makes a new event, so only the most recently added listener is kept.
		OnCompleteEvent = new TinkerBellEvent();
		OnCompleteEvent.AddListener(listener);
	}

	class TinkerBellEvent: UnityEvent<TinkerbellEffect>
	{
	}
}
