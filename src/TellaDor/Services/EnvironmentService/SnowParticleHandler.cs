/*
 * Each AddParticleSystem call registers one blade's particle systems with their side and their
 * environment configurations. It pushes the current environment to the configurations and starts a
 * single per-frame coroutine on first use. That coroutine looks up the main vehicle's snowplow
 * every frame and, when there is one, drives each registered group from the blade on its side. The
 * constructor subscribes to environment changes, and only Clear undoes that. Clear also stops the
 * coroutine and forgets every system, so after it, systems added again no longer follow later
 * environment changes.
 */
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Snow thrown by the blades of the user snowplow: the particle systems spawned on each blade play while that
    /// blade removes snow, their particles leaving at the speed that throws them the blade's throwing distance; their
    /// environment configurations (their material by daytime and weather) follow the environment.
    /// </summary>
    public class SnowParticleHandler
    {
        private readonly IVehicleService vehicleService;
        private readonly ICoroutineService coroutineService;
        private readonly IEnvironmentService environmentService;
        /// <summary>
        /// A list of pairs rather than a dictionary, so the same side can have several groups.
        /// </summary>
        private readonly List<KeyValuePair<ParticleSystem[], BladeParticleSystem.BladePosition>> particleSystems =
            new List<KeyValuePair<ParticleSystem[], BladeParticleSystem.BladePosition>>();
        private readonly List<ParticleSystemEnvironmentConfiguration> configurations = new List<ParticleSystemEnvironmentConfiguration>();
        private IEnumerator<float> update;

        public SnowParticleHandler(IVehicleService vehicleService, ICoroutineService coroutineService, IEnvironmentService environmentService)
        {
            this.vehicleService = vehicleService;
            this.coroutineService = coroutineService;
            this.environmentService = environmentService;
            environmentService.OnEnvConfiguration += OnEnvConfiguration;
        }

        public void AddParticleSystem(GameObject particleSystemGO, BladeParticleSystem.BladePosition bladePosition)
        {
            particleSystems.Add(new KeyValuePair<ParticleSystem[], BladeParticleSystem.BladePosition>(
                particleSystemGO.GetComponentsInChildren<ParticleSystem>(), bladePosition));
            configurations.AddRange(particleSystemGO.GetComponentsInChildren<ParticleSystemEnvironmentConfiguration>());
            // Re-applies the current environment to every registered configuration, including
            // those added earlier, not just the new ones.
            OnEnvConfiguration(environmentService.EnvironmentConfig);

            // A null update means no loop is running, so a second AddParticleSystem does not start
            // a second coroutine.
            if (update == null)
            {
                update = coroutineService.StartCoroutine(this, UpdateParticles());
            }
        }

        public void Clear()
        {
            environmentService.OnEnvConfiguration -= OnEnvConfiguration;
            if (update != null)
            {
                coroutineService.StopCoroutine(this, update);
                update = null;
            }
            particleSystems.Clear();
            configurations.Clear();
        }

        private void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            foreach (ParticleSystemEnvironmentConfiguration configuration in configurations)
            {
                configuration.OnEnvConfiguration(environmentConfiguration);
            }
        }

        private IEnumerator<float> UpdateParticles()
        {
            while (true)
            {
                // The snowplow is read each frame instead of cached, so it is picked up whenever
                // it appears. While the main vehicle has none, the systems keep their last play
                // state.
                ISnowPlow snowPlow = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISnowPlow>();
                if (snowPlow != null)
                {
                    foreach (var pair in particleSystems)
                    {
                        // Any position other than Left takes the right blade.
                        IBlade blade = pair.Value == BladeParticleSystem.BladePosition.Left ? snowPlow.LeftBlade : snowPlow.RightBlade;
                        UpdateBlade(pair.Key, blade);
                    }
                }
                yield return 0f;
            }
        }

        private static void UpdateBlade(ParticleSystem[] systems, IBlade blade)
        {
            // A removing rate of zero or less counts as not removing.
            bool removing = blade.RemovingRate > 0f;
            // Speed of a throw at 45 degrees that reaches the throwing distance.
            float speed = Mathf.Sqrt(Mathf.Max(0f, blade.ThrowingDistance) * Mathf.Abs(Physics.gravity.y));

            foreach (ParticleSystem system in systems)
            {
                // Null systems are skipped but stay in the list.
                if (ObjectUtil.IsNull(system))
                    continue;

                ParticleSystem.MainModule main = system.main;
                // For example, a throwing distance of 10 with gravity −9.81 gives sqrt(10 × 9.81)
                // ≈ 9.9. A negative distance is clamped to 0, which gives speed 0. Start speed is
                // set on every system each frame, whether it is playing or not.
                main.startSpeed = speed;

                // Play and Stop run only on a change of state, so a playing system is not
                // restarted every frame.
                if (removing && !system.isPlaying)
                {
                    system.Play();
                }
                else if (!removing && system.isPlaying)
                {
                    system.Stop();
                }
            }
        }
    }
}
