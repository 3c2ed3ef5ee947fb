using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using VehicleDynamics;
using Xunit;
using Device = TellaDor.Tests.InputTests.Device;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // Perception, culling and the remaining tools behind the checks, in a free practice of the product ST. What the
    // physics engine reports (the trigger contacts of the truck's sight) is played by the test.
    public class PerceptionToolsTests : IDisposable
    {
        /// <summary>
        /// Input state is static and outlives the program, so it is cleared here for the next test.
        /// This covers the devices, keys and display count set by these tests.
        /// </summary>
        public void Dispose()
        {
            ReInput.Reset();
            InputDevice.Reset();
        }

        // What comes into the truck's sight (on the default and traffic layers) becomes its awareness: a bike on its
        // right and a parked car ahead are seen where they are, a pedestrian on the user vehicle's layer is not seen,
        // and the bike that leaves is forgotten. The truck measures its size from its colliders (2.5 m wide).
        [Fact]
        public void TheTrucksSightBuildsItsAwarenessOfWhatIsAround()
        {
            using (var program = new RunningProgram(true))
            {
                program.StartFreePractice();
                var vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle;
                var perception = vehicle.PerceptionController;
                var truck = ((MonoBehaviour)vehicle).transform;
                // The trigger contacts are delivered to this child, which holds the truck's sight,
                // not to the truck's root.
                var sight = truck.GetComponentInChildren<global::Perception.Awareness.ColliderAwareness>().gameObject;
                var width = vehicle.Dynamics.GetInteriorComponent<IVehicleSizeQuery>().Width;
                // This width is used below: half of it, 1.25 m, goes into the lateral check on the
                // bike.
                Assert.Equal(2.5f, width);
                // The truck is placed at the spawn point in the frames after the exercise starts.
                Assert.True(UnityHost.RunUntil(() => truck.position != Vector3.zero, 60));

                // The bike is 3 m to the right and the car 15 m ahead.
                var bike = Entity("Bike", Tags.Bike, ExerciseChecks.TrafficLayer, truck.position + truck.right * 3f);
                var car = Entity("ParkedCar", Tags.ParkedVehicle, 0, truck.position + truck.forward * 15f);
                // The walker is tagged as a bike, so if the sight took in the user vehicle's
                // layer, the left-side check below would find it.
                var walker = Entity("Walker", Tags.Bike, ExerciseChecks.UserVehicleLayer, truck.position - truck.right * 2f);
                foreach (var entity in new[] { bike, car, walker })
                {
                    // This plays the physics engine. The collider is the argument, as
                    // OnTriggerEnter(Collider) would receive it.
                    sight.SendMessage("OnTriggerEnter", entity);
                }
                // The awareness takes in the contacts over the following frames, not at the
                // message.
                UnityHost.Run(5);

                var bikes = new List<Tags> { Tags.Bike };
                var cars = new List<Tags> { Tags.ParkedVehicle };
                // The bike, straight to the right, falls in the 60–120 range and not in the 0–30
                // range ahead.
                Assert.True(perception.HasEntitiesOfTypesAround(bikes, new Vector2(60f, 120f), 5f, 5f));
                Assert.False(perception.HasEntitiesOfTypesAround(bikes, new Vector2(0f, 30f), 5f, 5f));
                // The bike is 3 m from the truck's centre line, on the traffic layer. The check
                // gets 2 m and the truck's half-width of 1.25 m.
                Assert.True(perception.HasEntitiesOfTypesInLowerDistanceInLayer(bikes, 2f, width / 2f, 0f, "P_Traffic"));
                // The car 15 m ahead is found within 20 m and not within 10 m, which bounds its
                // distance from both sides.
                Assert.True(perception.HasEntitiesOfTypesAround(cars, new Vector2(0f, 30f), 20f, 20f));
                Assert.False(perception.HasEntitiesOfTypesAround(cars, new Vector2(0f, 30f), 10f, 10f));
                // The walker on the truck's own layer is outside its sight: nothing is seen on the left.
                Assert.False(perception.HasEntitiesOfTypesAround(bikes, new Vector2(60f, 120f), 0f, 50f));

                sight.SendMessage("OnTriggerExit", bike);
                UnityHost.Run(2);
                Assert.False(perception.HasEntitiesOfTypesAround(bikes, new Vector2(0f, 180f), 50f, 50f));
                program.EndExercise();
            }
        }

        // The culling service starts the culling with the exercise: the driver's camera (on the truck at the first spawn
        // point, looking along the road) shows Testland's sign 40 m ahead and hides the one 150 m ahead (beyond the
        // 100 m of its model) and the one behind; the truck moved 100 m along the road shows the second and hides the
        // first. A sphere that lost its behaviour is warned of and culled without it. The next free practice culls them
        // again with its own camera.
        [Fact]
        public void TheCullingShowsAndHidesTheSignsThatTheCameraSeesNearOrFar()
        {
            // sceneLoaded is static, so this handler sees the scenery load of every free practice
            // while it is subscribed. The sphere with a null behaviour is therefore in place
            // before culling starts.
            UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> broken = (scene, mode) =>
            {
                if (scene.name == SimulationScene.Scenery)
                {
                    var sphere = new GameObject("BrokenSign").AddComponent<Core.CullingSystem.CullingSphere>();
                    sphere.cullingBehaviours.Add(null);
                }
            };
            // This is subscribed before the program starts, because the scenery loads during
            // StartFreePractice.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += broken;
            try
            {
                using (var program = new RunningProgram(true))
                {
                    program.StartFreePractice();
                    var truck = ((MonoBehaviour)program.Scene.Resolve<IVehicleService>().MainVehicle).transform;
                    Assert.True(UnityHost.RunUntil(() => truck.position != Vector3.zero, 60));
                    // Each sign's first child is the object the culling switches on and off, so
                    // its activeSelf is what is checked.
                    var signs = Enumerable.Range(1, 3).Select(i => GameObject.Find("CulledSign" + i).transform.GetChild(0).gameObject).ToArray();
                    UnityHost.Run(5);
                    Assert.Equal(new[] { true, false, false }, signs.Select(s => s.activeSelf));
                    Assert.Contains(program.Log, l => l.StartsWith("[Culling System] Null Behaviour At BrokenSign"));

                    // After the move, the sign that was 40 m ahead is 60 m behind, and the one at
                    // 150 m is 50 m ahead, within the model's 100 m.
                    truck.position += new Vector3(100f, 0f, 0f);
                    UnityHost.Run(5);
                    Assert.Equal(new[] { false, true, false }, signs.Select(s => s.activeSelf));

                    program.EndExercise();
                    program.StartFreePractice();
                    // The second free practice loads the scene again, so the signs are found
                    // afresh. The earlier references point to destroyed objects.
                    signs = Enumerable.Range(1, 3).Select(i => GameObject.Find("CulledSign" + i).transform.GetChild(0).gameObject).ToArray();
                    UnityHost.Run(5);
                    Assert.Equal(new[] { true, false, false }, signs.Select(s => s.activeSelf));
                    program.EndExercise();
                }
            }
            finally
            {
                // Unsubscribed whatever happens, so later tests do not get a broken sign.
                UnityEngine.SceneManagement.SceneManager.sceneLoaded -= broken;
            }
        }

        // With five displays connected at the start, the starting scene's multidisplay activation activates the second
        // to the fourth; the fifth, beyond the four it handles, stays off.
        [Fact]
        public void TheMultidisplayActivationActivatesUpToFourDisplays()
        {
            // Display activation happens at start, so the count must be set in setUp, before the
            // program starts.
            using (new RunningProgram(true, setUp: () => InputDevice.SetDisplayCount(5)))
            {
                Assert.Equal(new[] { true, true, true, true, false }, Display.displays.Select(d => d.active));
            }
        }

        // With a product that has the alcohol and tiredness levels, the instructor's previous and next buttons keep the
        // driver's view within the levels: no alcohol stays none, the highest tiredness stays the highest; at that level
        // the eyes blink shut within seconds and open again.
        [Fact]
        public void TheDriversViewFollowsTheLevelsWithinTheirRange()
        {
            var data = TempDataFolder.CopyOfData();
            // Without both product parameters, the level buttons are not acted on.
            TempDataFolder.AddParams(data, "products/product_config_ST.xml", "<Param key=\"Product_Has_BreathalyzerLevel\" value=\"true\" /><Param key=\"Product_Has_TirednessLevel\" value=\"true\" />");
            using (var program = new RunningProgram(true, data))
            {
                program.StartFreePractice();
                var parameters = program.Resolve<IContextService>().ModifiedExerciseParameteres;
                var view = program.Scene.Resolve<IAWSCameraService>().MainLogicCamera.EnvironmentCameras[0].GetComponent<UserBehavior>().m_Mat;
                // "Previous" at no alcohol must leave the shift at 0, not go below the range.
                Device.Press(PIMessageId.PI_BREATHALYZERPREV);
                Assert.Equal(0f, view.GetFloat("_RGBShiftFactor"));
                Device.Press(PIMessageId.PI_BREATHALYZERNEXT);
                Assert.Equal(("LOW", 0.01f), (parameters["BREATHALYZER_LEVEL"], view.GetFloat("_RGBShiftFactor")));

                Device.Press(PIMessageId.PI_TIREDNESSNEXT);
                Device.Press(PIMessageId.PI_TIREDNESSNEXT);
                Device.Press(PIMessageId.PI_TIREDNESSNEXT);
                // Three "next" presses reach the highest tiredness, HIGH, with the view's height
                // factor at 0.2.
                Assert.Equal(("HIGH", 0.2f), (parameters["TIREDNESS_LEVEL"], view.GetVector("_Dimensions").y));
                var eyes = new List<float>();
                // 600 frames are 10 s of the 60 frames a second player loop, enough for a blink to
                // shut fully (0) and open again (0.2).
                for (var i = 0; i < 600; i++)
                {
                    UnityHost.Frame();
                    eyes.Add(view.GetVector("_Dimensions").y);
                }
                Assert.Equal(0f, eyes.Min());
                Assert.Equal(0.2f, eyes.Last());
                program.EndExercise();
            }
        }

        // An entity of the scenery with that tag on that layer, its collider where the physics engine reports it.
        private static Collider Entity(string name, Tags tag, int layer, Vector3 position)
        {
            var entity = new GameObject(name);
            // The layer decides whether the sight takes the entity in at all.
            entity.layer = layer;
            entity.AddComponent<MultiTag>().AddTag(tag);
            entity.transform.SetPositionAndRotation(position, Quaternion.identity);
            // The returned collider is what the trigger messages carry.
            var collider = entity.AddComponent<BoxCollider>();
            collider.size = new Vector3(1f, 1.5f, 1f);
            return collider;
        }
    }
}
