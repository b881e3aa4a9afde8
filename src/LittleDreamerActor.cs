/*
 * Holds inspector-assigned collider, animator and particle root; input toggles the collider, and
 * particles toggle their GameObject.
 */
using UnityEngine;

public class LittleDreamerActor : MonoBehaviour
{
	[SerializeField]
	private Collider _collider;
	
	[SerializeField]
	private Animator _animator;
	public Animator Animator { get { return _animator; } }

	[SerializeField]
	private Transform _particles;
	
	public void ToggleInput (bool enabled)
	{
		_collider.enabled = enabled;
	}

	public void ParticlesShow(bool value)
	{
		_particles.gameObject.SetActive (value);
	}
}
