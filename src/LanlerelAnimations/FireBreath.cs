/*
 * Turns a particle system's emission off in Start. Activate then switches it between 500 particles
 * per second and zero.
 */
using UnityEngine;
namespace LanlerelAnimations
{
    /// <summary>
    /// Basic FireBreath Controller
    /// </summary>
    public class FireBreath : MonoBehaviour
    {
		/// <summary>
		/// Setting rateOverTime on this stored module struct still changes the particle system.
		/// </summary>
		private ParticleSystem.EmissionModule emission;

        void Start()
        {
            emission = GetComponent<ParticleSystem>().emission;
			emission.rateOverTime = new ParticleSystem.MinMaxCurve(0);
        }

        public void Activate(bool value)
        {
            if (value)
			emission.rateOverTime = new ParticleSystem.MinMaxCurve(500);
            else
			emission.rateOverTime = new ParticleSystem.MinMaxCurve(0);
        }
    }
}
