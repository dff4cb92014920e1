/*
 * Advances the particle system by unscaled delta time each frame, so it keeps playing when
 * Time.timeScale is slowed or 0.
 */
using UnityEngine;

public class UnTimeScaledParticleSystem : MonoBehaviour
{
	private ParticleSystem _particleSystem;
	
	private void Awake()
	{
		_particleSystem = GetComponent<ParticleSystem>();
	}
	
	private void Update()
	{
		_particleSystem.Simulate(Time.unscaledDeltaTime, true, false);
	}
}
