using System.Collections;
using UnityEngine;

/// <summary>
/// The Big Bad in the world: BigBadView places it over the tree it attacks, moves it from tree to
/// tree and tells it when it is hit or defeated. It materializes over the same time the model
/// takes to finish spawning, announcing the start and the end on the view bus, and swings at
/// whatever its tentacles destroy.
/// </summary>
public class BigBadActor : MonoBehaviour
{
	[SerializeField]
	private Animator _animator;

	/// <summary>
	/// Seconds a move from one tree to the next takes.
	/// </summary>
	[SerializeField]
	private float _moveDuration = 2f;

	/// <summary>
	/// Seconds the actor takes to shrink away when defeated.
	/// </summary>
	[SerializeField]
	private float _despawnDuration = 1f;

	private Vector3 _fullScale = Vector3.one;
	private IEnumerator _scaling;
	private IEnumerator _moving;

	public BigBadModel BigBadModel { get; set; }

	void Awake()
	{
		_fullScale = transform.localScale;
	}

	public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
	{
		transform.position = position;
		transform.rotation = rotation;
	}

	/// <summary>
	/// Grows from nothing to full size over the model's materialize time; BigBadView places the
	/// actor first.
	/// </summary>
	public void SpawnInBigBad()
	{
		GameContext.Instance.ViewBus.OnBigBadDestroyedFoliage.Subscribe(OnDestroyedFoliage);
		GameContext.Instance.ViewBus.OnBigBadStartedSpawning.Publish(this);

		SetTrigger("Spawn");
		StartScaling(Materialize(GameContext.Instance.Constants.BigBadTimeToMaterialize));
	}

	/// <summary>
	/// Glides over to the next tree, turning on the way.
	/// </summary>
	public void MoveToNewTree(Vector3 position, Quaternion rotation)
	{
		if (_moving != null)
		{
			StopCoroutine(_moving);
		}
		SetTrigger("Move");
		_moving = MoveTo(position, rotation, _moveDuration);
		StartCoroutine(_moving);
	}

	public void ReactToAttack()
	{
		SetTrigger("Hit");
	}

	/// <summary>
	/// Shrinks away but keeps the object: BigBadView's scatter effects still start from this
	/// actor's place for a few seconds after the defeat.
	/// </summary>
	public void DespawnBigBad()
	{
		GameContext.Instance.ViewBus.OnBigBadDestroyedFoliage.Unsubscribe(OnDestroyedFoliage);
		if (_moving != null)
		{
			StopCoroutine(_moving);
			_moving = null;
		}

		SetTrigger("Defeated");
		StartScaling(ScaleTo(Vector3.zero, _despawnDuration));
	}

	/// <summary>
	/// The bus carries every Big Bad's attacks, so only this actor's own swing is shown.
	/// </summary>
	private void OnDestroyedFoliage(BigBadActor bigBad, FoliageModel foliage)
	{
		if (bigBad == this)
		{
			SetTrigger("Attack");
		}
	}

	private IEnumerator Materialize(float duration)
	{
		transform.localScale = Vector3.zero;
		yield return StartCoroutine(ScaleTo(_fullScale, duration));
		GameContext.Instance.ViewBus.OnBigBadFinishedSpawning.Publish(this);
	}

	private void StartScaling(IEnumerator scaling)
	{
		if (_scaling != null)
		{
			StopCoroutine(_scaling);
		}
		_scaling = scaling;
		StartCoroutine(_scaling);
	}

	/// <summary>
	/// Linear over the duration; a duration of zero jumps to the target on the first frame.
	/// </summary>
	private IEnumerator ScaleTo(Vector3 target, float duration)
	{
		Vector3 start = transform.localScale;
		float elapsed = 0f;
		while (elapsed < duration)
		{
			elapsed += Time.deltaTime;
			transform.localScale = Vector3.Lerp(start, target, elapsed / duration);
			yield return null;
		}
		transform.localScale = target;
	}

	/// <summary>
	/// Eases in and out, so the actor starts and stops gently.
	/// </summary>
	private IEnumerator MoveTo(Vector3 position, Quaternion rotation, float duration)
	{
		Vector3 startPosition = transform.position;
		Quaternion startRotation = transform.rotation;
		float elapsed = 0f;
		while (elapsed < duration)
		{
			elapsed += Time.deltaTime;
			float t = Mathf.Clamp01(elapsed / duration);
			t = t * t * (3f - 2f * t);
			transform.position = Vector3.Lerp(startPosition, position, t);
			transform.rotation = Quaternion.Slerp(startRotation, rotation, t);
			yield return null;
		}
		SetPositionAndRotation(position, rotation);
		_moving = null;
	}

	private void SetTrigger(string trigger)
	{
		if (_animator != null)
		{
			_animator.SetTrigger(trigger);
		}
	}
}
