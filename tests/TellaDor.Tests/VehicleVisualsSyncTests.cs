using System.Linq;
using HutongGames.PlayMaker;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace TellaDor.Tests
{
    // The network sync of the student's vehicle visuals that the instructor post (STPI) sees, besides its lights.
    public class VehicleVisualsSyncTests
    {
        // The instructor post follows a simulator's exercise (the test plays the simulator: a UNet server on a loopback
        // port, which spawns its truck's model, live, as its host spawns its scene's net objects). The simulator's truck
        // (given two skins) puts on its red skin, wipes, shows its beacon and draws its plates: the post's copy of the model wears the red skin, plays the
        // wipers' state at the simulator's time and speed, and shows the beacon, the toolbox still hidden; its plates, in
        // the atlas' third row, are drawn from the same row on the post. A skin that the
        // model does not have is refused on the simulator (a warning) and the post keeps the red one.
        [Fact]
        public void TheInstructorPostSeesTheStudentsSkinWipersAndOptionalParts()
        {
            var data = InstructorTests.InstructorData();
            var port = NetworkTests.FreePort();
            // The post's network service is taken before the try, so the finally can stop it even
            // when an assertion fails.
            using (var program = new RunningProgram(true, data))
            {
                var network = program.Resolve<INetworkService>();
                try
                {
                    InstructorTests.FollowSimulatorsExercise(program, port);

                    var truck = program.Resolve<IVehicleDatabaseService>().PiecesCollection.MotorVehicles[0];
                    // The truck model's skins (the sources hold none, nor what puts one on): two material sets.
                    truck.model3DPrefab.GetComponent<VehicleMeshDescriptor>().skins.AddRange(new[] { "White", "Red" }.Select((name, i) => new VehicleMeshDescriptor.Skin
                    {
                        id = (VehicleMeshDescriptor.Skin.Id)i, materials = new[] { new Material(Shader.Find("Standard")) { name = "RigidTruck" + name } }
                    }));
                    // The model is injected and run for two frames before Spawn, as the host does
                    // with its scene's live net objects; the spawned object is then the
                    // simulator's, already started.
                    var model = Object.Instantiate(truck.model3DPrefab);
                    program.Scene.InjectGameObject(model);
                    UnityHost.Run(2);
                    NetworkServer.Spawn(model);
                    var id = model.GetComponent<NetworkIdentity>().netId;
                    // Spawning reaches the post over the loopback, so its copy exists only after
                    // some frames.
                    Assert.True(NetworkTests.RunUntil(() => ClientScene.FindLocalObject(id) != null));
                    var copy = ClientScene.FindLocalObject(id);
                    // The copy must be the post's own object, so the checks below read what the
                    // network brought and not the simulator's truck.
                    Assert.NotSame(model, copy);

                    // Skin ids follow the order given above: 0 is "White" and 1 is "Red".
                    model.GetComponent<VehicleMeshDescriptor>().SetSkinById((VehicleMeshDescriptor.Skin.Id)1);
                    var animator = model.GetComponent<VehicleWipersDescriptor>().WiperAnimator;
                    animator.speed = 2f;
                    // The state starts a quarter of the way through at double speed; the post must
                    // show 0.25 and 2, not its own defaults.
                    animator.Play("Wiping", animator.GetLayerIndex("Wipers"), 0.25f);
                    model.GetComponent<OptionalGameObjectsDescriptor>().optionalGameObjects[0].SetActive(true);
                    foreach (var pivot in model.GetComponent<PlateDescriptor>().TransformPivots)
                    {
                        // Pivot position 2 is the atlas' third row (rows count from 0); on the
                        // post it shows as the y of _RandomValue.
                        pivot.ObjectPositionY = 2;
                    }

                    var mesh = copy.GetComponent<VehicleMeshDescriptor>();
                    var wipers = copy.GetComponent<VehicleWipersDescriptor>().WiperAnimator;
                    var parts = copy.GetComponent<OptionalGameObjectsDescriptor>().optionalGameObjects;
                    // Skin, wipers and parts may arrive in different frames, so the wait holds
                    // until all three show on the copy.
                    Assert.True(NetworkTests.RunUntil(() => mesh.mainSkinnedMesh.sharedMaterials.FirstOrDefault()?.name == "RigidTruckRed"
                        && wipers.GetCurrentAnimatorStateInfo(wipers.GetLayerIndex("Wipers")).IsName("Wiping") && parts[0].activeSelf));
                    Assert.Equal(0.25f, wipers.GetCurrentAnimatorStateInfo(wipers.GetLayerIndex("Wipers")).normalizedTime);
                    Assert.Equal(2f, wipers.speed);
                    // Only the first optional part was shown; the second, the toolbox, must stay
                    // hidden on the post.
                    Assert.False(parts[1].activeSelf);
                    // The plates are checked only once the copy holds its two mesh renderers.
                    Assert.True(NetworkTests.RunUntil(() => copy.GetComponentsInChildren<MeshRenderer>().Length == 2));
                    Assert.All(copy.GetComponent<PlateDescriptor>().TransformPivots, pivot =>
                    {
                        var block = new MaterialPropertyBlock();
                        pivot.TransformPivot.GetComponentInChildren<MeshRenderer>().GetPropertyBlock(block);
                        Assert.Equal(new Vector4(1f, 2f, 0f, 0f), block.GetVector("_RandomValue"));
                    });

                    // Only ids 0 and 1 exist, so 5 is refused.
                    model.GetComponent<VehicleMeshDescriptor>().SetSkinById((VehicleMeshDescriptor.Skin.Id)5);
                    Assert.Contains(program.Log, l => l.Contains("has no skin 5"));
                    // Sixty frames give a wrongly sent skin the time to reach the post before the
                    // check.
                    UnityHost.Run(60);
                    Assert.Equal("RigidTruckRed", mesh.mainSkinnedMesh.sharedMaterials.Single().name);
                }
                finally
                {
                    // NetworkServer is static, so both are stopped here, whatever the outcome, for
                    // the next test to listen again.
                    network.StopNetwork();
                    NetworkServer.Shutdown();
                }
            }
        }
    }
}
