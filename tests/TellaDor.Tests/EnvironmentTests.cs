using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace TellaDor.Tests
{
    // The environment of the simulation scene (Testland's presets, host/Environment.cs) behind the checks: the instructor's
    // environment actions reach the simulator as Rewired actions (what the instructor post sends), which its input
    // proxies (EnvironmentInput, LocalWindInput) turn into the environment services' commands.
    public class EnvironmentTests
    {
        // Daytime, weather and intensity, and the effects: the presets' shader values (the snow's falling particles
        // back to their default when another weather replaces it), the wind on Enviro's weather
        // and its wind zone, the fog on Enviro's weather, with the event and the user vehicle's lights (as the vehicle
        // writes them on the data bus); an intensity that the weather doesn't have is refused. The rainy start shows
        // Testland's puddles, not its fog banks.
        [Fact]
        public void TheEnvironmentServiceAppliesWeatherIntensityAndEffectsWithTheFogFollowingTheLights()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("WEATHER_TYPE", "RAINY"), ("WEATHER_INTENSITY", "MODERATE"), ("DAYTIME", "DUSK"));
                var environment = program.Scene.Resolve<IEnvironmentService>().EnvironmentConfig;
                var sky = EnviroSkyMgr.instance.Weather.currentActiveWeatherPreset;
                Assert.Equal((EnvironmentParams.TDaytime.DUSK, EnvironmentParams.TWeather.RAINY, EnvironmentParams.TIntensity.MODERATE),
                    (environment.CurrentDaytime, environment.CurrentWeather, environment.CurrentIntensity));
                Assert.Equal((0.6f, 0.6f), (Shader.GetGlobalFloat("RainIntensity"), Shader.GetGlobalFloat("_Global_RainIntensity")));
                Assert.Equal((true, false), (SceneObject("Puddles").activeSelf, SceneObject("FogBanks").activeSelf));

                var snowParticulate = Shader.GetGlobalFloat("_Global_SnowParticulateStrength");
                Press(RewiredActions.Environment_SetWeatherSnow);
                Assert.Equal((0f, 0.6f, 0.6f, 0.6f), (Shader.GetGlobalFloat("RainIntensity"), Shader.GetGlobalFloat("SnowAmount"), Shader.GetGlobalFloat("_Winter"), Shader.GetGlobalFloat("_Global_SnowParticulateStrength")));
                Press(RewiredActions.Environment_SetIntensityHigh);
                Press(RewiredActions.Environment_UpIntensityWeather);
                Assert.Equal((EnvironmentParams.TIntensity.HIGH, 1f), (environment.CurrentIntensity, Shader.GetGlobalFloat("SnowAmount")));
                Assert.Contains("EnvironmentService No intensity beyond [HIGH] for weather [SNOW]", program.Log);
                Press(RewiredActions.Environment_SetWeatherHail);
                Assert.Equal((0f, 1f, snowParticulate), (Shader.GetGlobalFloat("SnowAmount"), Shader.GetGlobalFloat("_HailIntensity"), Shader.GetGlobalFloat("_Global_SnowParticulateStrength")));
                Press(RewiredActions.Environment_SetWeatherSunny);
                Press(RewiredActions.Environment_SetIntensityLow);
                Assert.Equal((EnvironmentParams.TIntensity.NONE, 0f), (environment.CurrentIntensity, Shader.GetGlobalFloat("_HailIntensity")));
                Assert.Contains("EnvironmentService Intensity [LOW] is not one of weather [SUNNY]", program.Log);

                Press(RewiredActions.Environment_Oil);
                Press(RewiredActions.Environment_Lateral_Adherence);
                Assert.Equal((0.8f, 0.7f, 2), (Shader.GetGlobalFloat("OilAmount"), Shader.GetGlobalFloat("_IcyLateralIntensity"), GameObject.FindGameObjectsWithTag("IcyLateral").Length));
                Press(RewiredActions.Environment_Oil);
                Assert.Equal(0f, Shader.GetGlobalFloat("OilAmount"));
                Press(RewiredActions.Environment_SetHighIntensityWind);
                Assert.Equal(1f, sky.WindStrenght);

                var dataBus = program.Scene.Resolve<IDataBusService>();
                Assert.Equal(SceneEnvironment.SkyFogDensity, sky.fogDensity, 6);
                Press(RewiredActions.Environment_Fog);
                Assert.Equal(SceneEnvironment.SkyFogDensity + SceneEnvironment.FogEventDensity, sky.fogDensity, 6);
                dataBus.Write(DataBusKey.BeamLights, true);
                Assert.Equal(SceneEnvironment.SkyFogDensity + SceneEnvironment.FogEventDensity + SceneEnvironment.DipLightsFogDensity, sky.fogDensity, 6);
                dataBus.Write(DataBusKey.FrontFogLights, true);
                Assert.Equal(SceneEnvironment.SkyFogDensity + SceneEnvironment.FogEventDensity + SceneEnvironment.DipLightsFogDensity - SceneEnvironment.FrontFogLightsFogDensity, sky.fogDensity, 6);
                Press(RewiredActions.Environment_Fog);
                Assert.Equal(SceneEnvironment.SkyFogDensity, sky.fogDensity, 6);

                var parameters = program.Resolve<IContextService>().ModifiedExerciseParameteres;
                Assert.Equal(("SUNNY", "NONE", "HIGH"), (parameters["WEATHER_TYPE"], parameters["WEATHER_INTENSITY"], parameters["WIND_INTENSITY"]));
                Assert.Contains("EventHistoryLogger [EnvironmentHistoryLog: Id=226, Time=00:00, Body=Nieve]", program.Log);
                program.EndExercise();
                Assert.Equal((0f, SceneEnvironment.SkyWindStrength), (Shader.GetGlobalFloat("_IcyLateralIntensity"), sky.WindStrenght));
            }
        }

        // The post-processing profiles and the shadow quality of each daytime; a weather that the conditions don't have
        // (STORM) starts the exercise sunny.
        [Fact]
        public void PostProcessingProfilesAndShadowQualityFollowTheDaytime()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("DAYTIME", "DUSK"), ("WEATHER_TYPE", "STORM"));
                Assert.Equal(EnvironmentParams.TWeather.SUNNY, program.Scene.Resolve<IEnvironmentService>().EnvironmentConfig.CurrentWeather);
                Assert.Contains("EnvironmentService Weather [STORM] is not one of the environment conditions, SUNNY is set", program.Log);
                Assert.Equal((100f, 2, 0.25f), (QualitySettings.shadowDistance, QualitySettings.shadowCascades, QualitySettings.shadowCascade2Split));
                Assert.Equal(new[] { "MainPostProcessingDUSK(Clone)" }, Profiles());

                Press(RewiredActions.Environment_SetTimeNight);
                Assert.Equal((40f, 0), (QualitySettings.shadowDistance, QualitySettings.shadowCascades));
                Assert.Equal(new[] { "MainPostProcessingNIGHT(Clone)", "RearviewPostProcessingNIGHT(Clone)" }, Profiles());
                Press(RewiredActions.Environment_SetTimeDay);
                Assert.Equal((150f, 4), (QualitySettings.shadowDistance, QualitySettings.shadowCascades));
                Assert.Equal(new[] { "MainPostProcessingDAY(Clone)" }, Profiles());
                program.EndExercise();
            }
        }

        // The scene objects: Testland's street lights are on unless it is day, its puddles show while it rains and its
        // fog banks with the fog event (neither on a sunny start); the snowplow's snow particles take the material that
        // best matches the environment (the daytime first, then the weather) when the daytime or the weather changes.
        [Fact]
        public void SceneObjectsFollowTheEnvironment()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("VEHICLE_TYPE", SceneEnvironment.SnowPlow), ("DAYTIME", "DAY"));
                var lamps = GameObject.Find("StreetLights").GetComponentsInChildren<Light>();
                var puddles = SceneObject("Puddles");
                var fogBanks = SceneObject("FogBanks");
                var particles = GameObject.Find("BladeSnowParticles(Clone)").GetComponent<Renderer>();
                Assert.Equal(4, lamps.Length);
                Assert.All(lamps, lamp => Assert.False(lamp.enabled));
                Assert.Equal((false, false), (puddles.activeSelf, fogBanks.activeSelf));
                Assert.Equal("SnowParticlesDay", particles.sharedMaterial.name);

                Press(RewiredActions.Environment_SetTimeDusk);
                Assert.All(lamps, lamp => Assert.True(lamp.enabled));
                Press(RewiredActions.Environment_SetWeatherRainy);
                Press(RewiredActions.Environment_SetWeatherSunny);
                Press(RewiredActions.Environment_Fog);
                Press(RewiredActions.Environment_Fog);
                Assert.Equal((false, false), (puddles.activeSelf, fogBanks.activeSelf));
                Press(RewiredActions.Environment_SetWeatherRainy);
                Press(RewiredActions.Environment_Fog);
                Assert.Equal((true, true), (puddles.activeSelf, fogBanks.activeSelf));

                Press(RewiredActions.Environment_SetWeatherSnow);
                Assert.Equal("SnowParticlesSnowfall", particles.sharedMaterial.name);
                Press(RewiredActions.Environment_SetTimeNight);
                Assert.Equal("SnowParticlesNight", particles.sharedMaterial.name);
                Press(RewiredActions.Environment_SetTimeDawn);
                Assert.Equal("SnowParticlesSnowfall", particles.sharedMaterial.name);
                Press(RewiredActions.Environment_SetWeatherSunny);
                Press(RewiredActions.Environment_SetTimeDay);
                Assert.Equal("SnowParticlesDay", particles.sharedMaterial.name);
                Assert.All(lamps, lamp => Assert.False(lamp.enabled));
                program.EndExercise();
            }
        }

        // The snowplow's deformable snow: the exercise's SNOW_THICKNESS, then the instructor's thickness buttons, which
        // the simulator sends to the instructor post (this test plays it: a UNet client of the simulator, which hosts),
        // as it answers its initial status request; with ice the thickness is refused.
        [Fact]
        public void SnowThicknessFollowsTheExerciseAndTheInstructorsButtonsInStepOverTheNetwork()
        {
            OverTheNetwork((program, instructor) =>
            {
                var thickness = new List<(bool, ThicknessSnowMode)>();
                var initial = new List<int>();
                instructor.RegisterHandler((short)NetMessageType.ENVIRONMENT_DEFORMABLE_SURFACE, m =>
                {
                    var message = m.ReadMessage<DeformableSurfaceMessage>();
                    thickness.Add((message.value, message.thicknessSnowMode));
                });
                instructor.RegisterHandler((short)NetMessageType.DEFORMABLESURFACE_THICKNESS_DEFAULT, m => initial.Add(m.ReadMessage<IntNetMessage>().value));
                var snow = program.Scene.Resolve<IEnvironmentComponents>().DeformableSurfaceEnvironment;
                Assert.Equal((ThicknessSnowMode.Snow30, true), (snow.ThicknessSnowDefault, snow.EnableDeformation));
                Assert.Equal("BladeBones", GameObject.Find("SnowCleaner(Clone)").transform.parent.name);

                instructor.Send((short)NetMessageType.DEFORMABLESURFACE_INITIALSTATUS_REQUEST, new EmptyNetMessage());
                Assert.True(NetworkTests.RunUntil(() => initial.Count == 1));
                Assert.Equal((int)ThicknessSnowMode.Snow30, initial[0]);

                Press(RewiredActions.Environment_ThicknessSnow40);
                Press(RewiredActions.Environment_ThicknessSnow0);
                Assert.True(NetworkTests.RunUntil(() => thickness.Count == 2));
                Assert.Equal(new[] { (true, ThicknessSnowMode.Snow40), (false, ThicknessSnowMode.Snow0) }, thickness);
                Assert.Equal((ThicknessSnowMode.Snow0, false), (snow.ThicknessSnowDefault, snow.EnableDeformation));

                Press(RewiredActions.Environment_SetWeatherIcy);
                Press(RewiredActions.Environment_ThicknessSnow15);
                UnityHost.Run(30);
                Assert.Equal(2, thickness.Count);
                Assert.Equal(ThicknessSnowMode.Snow0, snow.ThicknessSnowDefault);
            }, ("VEHICLE_TYPE", SceneEnvironment.SnowPlow), ("SNOW_THICKNESS", "0.30"));
        }

        // The dust cloud: the instructor's button spawns it on the user vehicle and switches it on and off, in step with
        // the instructor post (this test plays it); it is refused at night and in other weathers than sunny or cloudy,
        // and a change to one of those switches it off.
        [Fact]
        public void TheDustCloudFollowsTheInstructorsButtonInStepOverTheNetwork()
        {
            OverTheNetwork((program, instructor) =>
            {
                var visible = new List<bool>();
                instructor.RegisterHandler((short)NetMessageType.ENVIRONMENT_EVENT, m => visible.Add(m.ReadMessage<SingleBoolNetMessage>().value));

                Press(RewiredActions.Environment_DustCloud);
                Assert.Null(GameObject.Find("DustCloud(Clone)"));
                Press(RewiredActions.Environment_SetTimeDay);
                Press(RewiredActions.Environment_DustCloud);
                var dust = GameObject.Find("DustCloud(Clone)");
                Assert.Equal("RigidTruckModel3D(Clone)", dust.transform.parent.name);
                var particles = dust.GetComponentInChildren<ParticleSystem>();
                Assert.True(particles.isPlaying);

                Press(RewiredActions.Environment_SetWeatherRainy);
                Assert.False(particles.isPlaying);
                Press(RewiredActions.Environment_DustCloud);
                Press(RewiredActions.Environment_SetWeatherCloudy);
                Press(RewiredActions.Environment_DustCloud);
                Assert.True(particles.isPlaying);
                Assert.True(NetworkTests.RunUntil(() => visible.Count == 3));
                Assert.Equal(new[] { true, false, true }, visible);
                Assert.Contains("EventHistoryLogger [EnvironmentHistoryLog: Id=227, Time=00:00, Body=Nube de polvo desactivada]", program.Log);
            }, ("DAYTIME", "NIGHT"));
        }

        // The instructor's proxies: EnvironmentInput's next daytime and weather, modifiers and wind steps (a step below
        // no wind is refused), LocalWindInput's side winds on the physic environment service.
        [Fact]
        public void TheInstructorsEnvironmentAndWindProxiesSendTheirCommands()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                var environment = program.Scene.Resolve<IEnvironmentService>().EnvironmentConfig;
                var physic = program.Scene.Resolve<IPhysicEnvironmentService>();
                var winds = new List<PhysicEnvironmentService.WindDirection>();
                ((PhysicEnvironmentService)physic).OnChangeWindDirection += winds.Add;

                Press(RewiredActions.Environment_ChangeDaytime);
                Press(RewiredActions.Environment_ChangeWeather);
                Press(RewiredActions.Environment_Aquaplaning);
                Press(RewiredActions.Environment_DegradedAsphalt);
                Assert.Equal((EnvironmentParams.TDaytime.DUSK, EnvironmentParams.TWeather.CLOUDY), (environment.CurrentDaytime, environment.CurrentWeather));
                Assert.Equal(new[] { EnvironmentParams.TModifier.AQUAPLANING, EnvironmentParams.TModifier.DEGRADEDASPHALT }, environment.CurrentModifierEvents);
                Assert.Contains(environment.ModifiersApplied, m => m is AquaplaningModifier);

                Press(RewiredActions.Environment_SetLowIntensityWind);
                Press(RewiredActions.Environment_UpIntensityWind);
                Assert.Equal(EnvironmentParams.TIntensity.MODERATE, environment.CurrentIntensityWind);
                Press(RewiredActions.Environment_SetNoneIntensityWind);
                Press(RewiredActions.Environment_DownIntensityWind);
                Assert.Equal(EnvironmentParams.TIntensity.NONE, environment.CurrentIntensityWind);
                Assert.Contains("EnvironmentService No wind intensity beyond [NONE]", program.Log);

                Press(RewiredActions.Vehicle_SetLeftSideWind);
                Press(RewiredActions.Vehicle_SetFrontWind);
                Assert.Equal(new[] { PhysicEnvironmentService.WindDirection.LEFT, PhysicEnvironmentService.WindDirection.FRONT }, winds);
                program.EndExercise();
            }
        }

        // The physics of the environment, which nothing in the sources calls yet: called as an icy lateral zone would,
        // PhysicAdherenceManager gives the snowplow's right wheels the icy tyre friction for its time, then their own;
        // PhysicSnowManager reads the snow height from the deformable snow (none here; a SNOW_THICKNESS that is not one
        // of the thicknesses is no snow).
        [Fact]
        public void IcyAdherenceAndSnowHeightForThePhysics()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice(("VEHICLE_TYPE", SceneEnvironment.SnowPlow), ("SNOW_THICKNESS", "0.25"));
                var vehicles = program.Scene.Resolve<VehicleDynamics.IVehicleService>();
                var wheels = vehicles.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IWheels>();
                var right = Enumerable.Range(0, wheels.GetNumAxis()).Select(axis => wheels.GetWheelIndex(axis, VehicleDynamics.WheelPosition.Right)).ToList();
                var left = wheels.GetWheelIndex(0, VehicleDynamics.WheelPosition.Default);
                var original = wheels.GetAdherence(left);
                var adherence = new GameObject("PhysicAdherenceManager").AddComponent<PhysicAdherenceManager>();
                adherence.Init(vehicles);

                adherence.BadAdherence();
                Assert.All(right, wheel => Assert.Same(adherence.icyLateralAdherence, wheels.GetAdherence(wheel)));
                Assert.Same(original, wheels.GetAdherence(left));
                UnityHost.Run((int)(adherence.time * 60) + 10);
                Assert.All(right, wheel => Assert.Same(original, wheels.GetAdherence(wheel)));

                var components = program.Scene.Resolve<IEnvironmentComponents>();
                Assert.Equal((ThicknessSnowMode.Snow0, false), (components.DeformableSurfaceEnvironment.ThicknessSnowDefault, components.DeformableSurfaceEnvironment.EnableDeformation));
                var snow = new PhysicSnowManager();
                snow.Init(components);
                Assert.Equal(0f, snow.GetSnowHeight(new Vector3(120f, 0f, -45f)));
                program.EndExercise();
            }
        }

        // The debug environment (the scene's EnvironmentInstaller set to Debug): its service is a sunny day whatever
        // the exercise says, and refuses the instructor's commands.
        [Fact]
        public void TheDebugEnvironmentServiceIsASunnyDay()
        {
            SceneEnvironment.Type = EnvironmentInstaller.Settings.EnvironmentType.Debug;
            try
            {
                using (var program = new RunningProgram(true))
                {
                    program.StartFreePractice(("DAYTIME", "NIGHT"), ("WEATHER_TYPE", "RAINY"));
                    var environment = program.Scene.Resolve<IEnvironmentService>();
                    Assert.IsType<DebugEnvironmentService>(environment);
                    Assert.Contains("ServicesLoaderPlugin Service [IEnvironmentService] ready", program.Log);
                    Assert.Equal((EnvironmentParams.TDaytime.DAY, EnvironmentParams.TWeather.SUNNY, false),
                        (environment.EnvironmentConfig.CurrentDaytime, environment.EnvironmentConfig.CurrentWeather, environment.IsLowVisibility()));
                    Assert.All(GameObject.Find("StreetLights").GetComponentsInChildren<Light>(), lamp => Assert.False(lamp.enabled));

                    // Its refusal is an exception that the log shows, on purpose.
                    program.Expected.Add("System.NotSupportedException: Specified method is not supported.");
                    Press(RewiredActions.Environment_SetTimeNight);
                    Assert.Contains(program.Log, l => l.StartsWith("System.NotSupportedException"));
                    Assert.Equal(EnvironmentParams.TDaytime.DAY, environment.EnvironmentConfig.CurrentDaytime);
                    program.EndExercise();
                }
            }
            finally
            {
                SceneEnvironment.Type = EnvironmentInstaller.Settings.EnvironmentType.Unity;
            }
        }

        // The post-processing profiles in the scene.
        private static string[] Profiles()
        {
            return UnityEngine.Object.FindObjectsOfType<UnityEngine.Rendering.PostProcessing.PostProcessVolume>().Select(v => v.name).OrderBy(n => n).ToArray();
        }

        // The scene object that an ObjectsByEnv shows and hides, active or not.
        private static GameObject SceneObject(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<ObjectsByEnv>(true).Single(o => o.name == name).gameObject;
        }

        // A free practice in a simulator that hosts the network (what the simulator's start does, StartNetAction), and
        // the instructor post that it gets, played here by a UNet client.
        private static void OverTheNetwork(Action<RunningProgram, NetworkClient> run, params (string, string)[] parameters)
        {
            using (var program = new RunningProgram(true))
            {
                var network = program.Resolve<INetworkService>();
                var instructor = new NetworkClient();
                try
                {
                    var port = NetworkTests.FreePort();
                    network.SetSimulationAddress("127.0.0.1", port.ToString());
                    network.StartNetwork(NETWORK_MODE.HOST);
                    program.StartFreePractice(parameters);
                    instructor.Connect("127.0.0.1", port);
                    Assert.True(NetworkTests.RunUntil(() => instructor.isConnected));
                    run(program, instructor);
                    program.EndExercise();
                }
                finally
                {
                    instructor.Disconnect();
                    network.StopNetwork();
                    NetworkServer.Shutdown();
                }
            }
        }

        // The instructor's button: a press and release of the Rewired action in frames of their own.
        internal static void Press(int action)
        {
            var player = ReInput.players.AllPlayers.First(p => p.name == "Default").id;
            UnityHost.Frame();
            ReInput.Device.SetButton(player, action, true);
            UnityHost.Frame();
            ReInput.Device.SetButton(player, action, false);
            UnityHost.Frame();
        }
    }
}
