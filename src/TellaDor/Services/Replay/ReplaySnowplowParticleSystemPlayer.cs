/*
 * Replays the snowplow particle systems found under this object. Each played index restores
 * emission, material, start lifetime, start alpha and play state per system from the recorded
 * snapshot. InitPlayer also parents this object to a bone of the first graphic vehicle's snowplow.
 * If the scene service has no graphic vehicles yet, it waits for OnGraphicVehicleReplay,
 * unsubscribes on the first call, and then does the parenting. LoadData reads the short system
 * count, then index-tagged snapshots until an index of -1. Snapshot entries are matched to
 * particles by array position, so child order must match the recorder's.
 */
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;
using System.IO;
using TellaDor.Services.EnvironmentService;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplaySnowplowParticleSystemPlayer : ReplayBasePlayer<ReplayMultipleParticleSystemsData>
    {
        private int length;

        ParticleSystem[] particles;
        /// <summary>
        /// This is the last snapshot applied, and Play skips all work when the next snapshot equals
        /// it.
        /// </summary>
        ReplayMultipleParticleSystemsData lastStatus;

        [Inject]
        private ISceneReplayService sceneReplayService;
        private SnowPlowDescriptor snowPlowDescriptor;

        public override void InitPlayer()
        {
            particles = GetComponentsInChildren<ParticleSystem>();
            lastStatus = new ReplayMultipleParticleSystemsData();
            // When graphic vehicles are not available yet, the parenting is deferred to the event.
            if (ObjectUtil.IsNull(sceneReplayService.GraphicVehicles))
            {
                sceneReplayService.OnGraphicVehicleReplay += OnGraphicVehicleReplay;
            }
            else
            {
                LoadVehicleDescriptor();
            }
        }

        private void OnGraphicVehicleReplay()
        {
            // Unsubscribes before loading so the descriptor lookup and reparenting run once per
            // subscription.
            sceneReplayService.OnGraphicVehicleReplay -= OnGraphicVehicleReplay;
            LoadVehicleDescriptor();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                ReplayMultipleParticleSystemsData data = new ReplayMultipleParticleSystemsData(length);
                data.Read(reader);
                RecordData.Add(index, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        private void LoadVehicleDescriptor()
        {
            // Only the first graphic vehicle is used, and it needs a SnowPlowDescriptor.
            snowPlowDescriptor = sceneReplayService.GraphicVehicles[0].GetComponent<SnowPlowDescriptor>();
            PositioningParticleSystems();
        }

        protected override void DoDestroy()
        {
            particles = null;
        }

        private void PositioningParticleSystems()
        {
            foreach (SnowPlowDescriptor.SnowPlowObjects snowPlowObjects in snowPlowDescriptor.snowPlowObjects)
            {
                var p = snowPlowObjects._particleSystem.particleSystemGO;
                // The bone is picked by substring match: this object's name must contain the
                // particle object's name, for example a name such as X_Replay matches X.
                if (transform.name.Contains(p.name))
                {
                    // Snaps to the bone's origin and orientation. The first match wins, and if
                    // nothing matches the transform keeps its parent and pose.
                    transform.parent = snowPlowObjects._bones.transform;
                    transform.localPosition = Vector3.zero;
                    transform.localRotation = Quaternion.identity;
                    return;
                }
            }
        }

        public override void Play(int index)
        {
            ReplayMultipleParticleSystemsData data = RecordData.Get(index);
            // The snapshot's Equals decides what counts as unchanged, and an equal snapshot skips
            // the whole pass.
            if (data.Equals(lastStatus)) { return; }
            lastStatus = data;
            for (int i = 0; i < length; i++)
            {
                var emisionModule = particles[i].emission;
                // Emission is written only when it differs from the recorded flag.
                if (emisionModule.enabled != data.ReplayParticleSystemsData[i].EmissionEnabled)
                { emisionModule.enabled = data.ReplayParticleSystemsData[i].EmissionEnabled; }

                var renderer = particles[i].GetComponent<Renderer>();
                string matName = renderer.sharedMaterial.name;
                // Materials are compared by name, and a swap is attempted only when the name
                // differs.
                if (matName != data.ReplayParticleSystemsData[i].MaterialName)
                {
                    ChangeMaterial(particles[i], data.ReplayParticleSystemsData[i].MaterialName, renderer);
                }
                ParticleSystem.MainModule mainModule = particles[i].main;
                mainModule.startLifetimeMultiplier = data.ReplayParticleSystemsData[i].StartLifeTime;
                Color color = mainModule.startColor.color;
                // Only alpha is recorded, so red, green and blue come from the system's current
                // start color.
                color = new Color(color.r, color.g, color.b, data.ReplayParticleSystemsData[i].StartColor);
                mainModule.startColor = color;

                // Play or Stop is called on every system whenever a new snapshot is applied.
                if (data.ReplayParticleSystemsData[i].IsEmitting)
                { particles[i].Play(); }
                else
                { particles[i].Stop(); }
            }
        }

        /// <summary>
        /// Looks up the named material first as the configuration's default material, then in its
        /// environment material list, and assigns the first name match. With no configuration
        /// component or no match, the renderer keeps its current material.
        /// </summary>
        void ChangeMaterial(ParticleSystem particleSystem, string materialName, Renderer renderer)
        {
            ParticleSystemEnvironmentConfiguration particleConf = particleSystem.GetComponent<ParticleSystemEnvironmentConfiguration>();
            if (ObjectUtil.IsNotNull(particleConf))
            {
                // Check Default material.
                if (particleConf.defaultMaterial.name.Equals(materialName))
                {
                    renderer.sharedMaterial = particleConf.defaultMaterial;
                    return;
                }

                // Check Environment Materials.
                for (int i = 0; i < particleConf.particleSystemMaterialConfigurations.Length; i++)
                {
                    if (particleConf.particleSystemMaterialConfigurations[i].material.name.Equals(materialName))
                    {
                        renderer.sharedMaterial = particleConf.particleSystemMaterialConfigurations[i].material;
                        return;
                    }
                }
            }
        }
    }
}
