/*
 * Stops this object's ParticleSystem when any in or out play finishes, using the base class
 * timing.
 */
using UnityEngine;

/// <summary>
/// Transformer for stopping a particle system when a transition is completed - see panelTransitionBase
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class PanelTransitionStopParticleOnOut : PanelTransitionBase
{
	ParticleSystem particle;

	/// <summary>
	/// This empty Awake replaces the base Awake, so Initialize is not run at startup. PlayIn and
	/// PlayOut fetch the ParticleSystem instead.
	/// </summary>
	void Awake()
	{
	}

	protected override void Initialize()
	{
		particle = GetComponent<ParticleSystem>();
		base.Initialize();
	}

	public override void PlayIn()
	{
		if (particle == null)
		{
			particle = GetComponent<ParticleSystem>();
		}
		base.PlayIn();
	}

	public override void PlayOut()
	{
		if (particle == null)
		{
			particle = GetComponent<ParticleSystem>();
		}
		base.PlayOut();
	}

	protected override bool Transition()
	{
		return base.Transition();
	}

	public override bool OnComplete()
	{
		particle.Stop();
		return base.OnComplete();
	}
}
