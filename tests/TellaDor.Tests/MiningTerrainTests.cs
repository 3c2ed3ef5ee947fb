using System;
using System.Linq;
using SMKsocratesCOMDLL;
using TellaDor.Host;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Xunit;

namespace TellaDor.Tests
{
    // Mineland's deformable sand (host/MiningTerrain.cs): the mining operations service's controller builds the zone's
    // tiles, and the wheel loader's sand manipulator digs the tile it touches (the trigger messages sent as the engine
    // sends them) down to its floor, the zone's heights changing and the bucket taking the sand.
    public class MiningTerrainTests : IDisposable
    {
        public MiningTerrainTests()
        {
            SocratesServer.Reset();
        }

        public void Dispose()
        {
            SocratesServer.Reset();
        }

        // MS's free practice (the wheel loader in Mineland): the bucket dug into a tile lowers the sand under it to
        // its floor and fills the bucket; over a dumper's body (a harmless mistake the manipulator checks) it digs
        // nothing, and out of it the next tile is dug.
        [Fact]
        public void TheWheelLoadersBucketDigsTheSandItTouches()
        {
            using (var program = new RunningProgram(true, MachineryTests.ProductData(Mining.Product)))
            {
                program.StartFreePractice();
                // Two frames let the mining controller build the zone's tiles before the zone is
                // read.
                UnityHost.Run(2);
                var zone = program.Scene.Resolve<IMiningOperationsService>().GetDeformableMeshController().DeformableMeshZones.Single();
                // The zone has four tiles: index 0 is the first and index 3 the last, as dug
                // below.
                Assert.Equal(4, zone.ArrayMesh.Length);
                var vehicle = program.Scene.Resolve<IVehicleService>().MainVehicle;
                var manipulator = vehicle.GetComponentInVehicle<SandManipulator>();
                var root = ((MonoBehaviour)vehicle).transform;
                // The manipulator is a child of the vehicle. Moving the root by the gap between
                // the target and the manipulator puts the manipulator on the target.
                root.position += MiningTerrain.ZonePosition + new Vector3(5f, 0.3f, 5f) - manipulator.transform.position;
                Func<int, float[]> dig = index =>
                {
                    Dig(manipulator, zone.ArrayMesh[index].GetComponent<Collider>());
                    // All the zone's heights are flattened, so each dig is compared over every
                    // vertex and not just the tile.
                    return zone.VertexArray.Cast<float>().ToArray();
                };
                Action<Vector3> moveTo = local => root.position += MiningTerrain.ZonePosition + local - manipulator.transform.position;

                // Over the first tile, 0.3 m up: the sand under the bucket goes down to its floor (0.5 m under it).
                moveTo(new Vector3(5f, 0.3f, 5f));
                var heights = dig(0);
                // The bucket is 0.3 m up and its floor 0.5 m below it, so dug vertices sit at 0.3
                // - 0.5 = -0.2. Untouched vertices stay at 0.
                Assert.Equal((-0.2f, 0f), (heights.Min(), heights.Max()));
                var dug = heights.Count(h => h < 0f);
                Assert.True(dug > 0);
                Assert.True(vehicle.Dynamics.GetInteriorComponent<ICargo>().FillLevel() > 0f);

                // Over the last tile with the bucket in a dumper's body: nothing is dug; out of it, the tile is.
                moveTo(new Vector3(14f, 0.3f, 14f));
                var dumperBody = GameObject.Find("SandDumperBody").GetComponent<Collider>();
                manipulator.SendMessage("OnTriggerEnter", dumperBody);
                // Inside the dumper's body, digging tile 3 changes nothing: only the first tile's
                // vertices are below zero.
                Assert.Equal(dug, dig(3).Count(h => h < 0f));
                manipulator.SendMessage("OnTriggerExit", dumperBody);
                // Once out of the body, tile 3 loses as many vertices as the first tile did, so
                // the count doubles.
                Assert.Equal(2 * dug, dig(3).Count(h => h < 0f));
            }
        }

        // The bucket in a tile for 5 frames (the triggers that the physics would send as it enters, stays and leaves).
        internal static void Dig(SandManipulator manipulator, Collider tile)
        {
            manipulator.SendMessage("OnTriggerEnter", tile);
            // Each stay message is followed by a frame, so the manipulator digs over five updates
            // between enter and exit.
            for (int i = 0; i < 5; i++)
            {
                manipulator.SendMessage("OnTriggerStay", tile);
                UnityHost.Run(1);
            }
            manipulator.SendMessage("OnTriggerExit", tile);
        }
    }
}
