// The traffic-rule infractions that the traffic's signals and reserved nodes (host/Traffic.cs) bring, children of the
// Infractions prefab as the exercise checks' (ExerciseChecks.cs), each an InfractionFSM with its "Check" FSM, whose
// actions read the truck's perception (its priority sensor, fed by the traffic service's events):
//   a stop sign run (DoStop): Watch (Infraction false, HasStop) -STOP-> Stopping (the speed in m/s, DoStop)
//     -CONTINUE-> Watch; Stopping -INFRINGING-> Infringing (Infraction true, for 5 s) -FINISHED-> Watch;
//   a red light run (DoStopAtTrafficLight): the same, Watch -RED-> Stopping on HasRedTrafficLight, whose first
//     DoStopAtTrafficLight (checkRailway) leaves a level crossing's light to the railway's check: -RAILWAY-> Watch;
//   a node that a traffic car reserved stepped on (StepOnReservedNode), and one that a pedestrian reserved
//     (StepOnReservedNodeForPedestrian): Watch (Infraction false) -INFRINGING-> Infringing (Infraction true, for 5 s)
//     -FINISHED-> Watch.
// And the detector of the security distance to the vehicles standing around the truck (OperatorsSecurityDistance: the
// instructor's accident or broken car, tagged VehicleStoppedOnRoad, within 6 m of the truck's centre, seen by its
// proximity sensor); and on the AGX products' Infractions prefab, the forklift's lifting of a load while it moves
// (ForkliftOperationWithCargo).
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services.Infraction;
using UnityEngine;

namespace TellaDor.Host
{
    public static partial class ProductFsms
    {
        // The traffic-rule infraction checks, children of the Infractions prefab.
        public static void AddTrafficInfractionChecks(GameObject infractionsPrefab)
        {
            var speed = new FsmFloat { Name = "Speed" };
            SignalCheck(infractionsPrefab, InfractionId.ToRunAStop, "STOP",
                Action<HasStop>(a => { a.sendEvent = Event("STOP"); a.everyFrame = true; }),
                Action<DoStop>(a =>
                {
                    a.speed = speed;
                    a.everyFrame = true;
                    a.sendInfractionEvent = Event("INFRINGING");
                    a.sendContinueEvent = Event("CONTINUE");
                }), speed);

            speed = new FsmFloat { Name = "Speed" };
            SignalCheck(infractionsPrefab, InfractionId.ToRunARedLight, "RED",
                Action<HasRedTrafficLight>(a => { a.sendEvent = Event("RED"); a.everyFrame = true; }),
                new FsmStateAction[] { StopAtTrafficLight(speed, true, "RAILWAY"), StopAtTrafficLight(speed, false, "INFRINGING") }, speed,
                "RAILWAY", "Watch");

            NodeCheck(infractionsPrefab, InfractionId.PriorityNoRespected, Action<StepOnReservedNode>(a => a.sendInfractionEvent = Event("INFRINGING")));
            NodeCheck(infractionsPrefab, InfractionId.PriorityNoRespectedInPedestrianCrossing,
                Action<StepOnReservedNodeForPedestrian>(a => a.sendInfractionEvent = Event("INFRINGING")));
        }

        // Whether the vehicle at that speed stops at the red light ahead (with checkRailway, a level crossing's only): CONTINUE
        // when it may go on, the infraction's event when it runs the red light.
        private static DoStopAtTrafficLight StopAtTrafficLight(FsmFloat speed, bool checkRailway, string infraction)
        {
            return Action<DoStopAtTrafficLight>(a =>
            {
                a.speed = speed;
                a.everyFrame = true;
                a.checkRailway = checkRailway;
                a.sendInfractionEvent = Event(infraction);
                a.sendContinueEvent = Event("CONTINUE");
            });
        }

        // A signal's check: watching for the signal ahead, then whether the vehicle stops before it.
        private static void SignalCheck(GameObject infractionsPrefab, InfractionId id, string seen, FsmStateAction watch, FsmStateAction stop, FsmFloat speed)
        {
            SignalCheck(infractionsPrefab, id, seen, watch, new[] { stop }, speed);
        }

        // The same, with the stop's actions in order and more transitions (event, state) from stopping.
        private static void SignalCheck(GameObject infractionsPrefab, InfractionId id, string seen, FsmStateAction watch, FsmStateAction[] stop, FsmFloat speed,
            params string[] transitions)
        {
            var check = new FsmBuilder();
            check.State("Watch", new[] { Infraction(false), watch }, seen, "Stopping");
            check.State("Stopping", new[] { Action<GetSpeedInMeterPerSeconds>(a => { a.speedInKmPerHour = speed; a.everyFrame = true; }) }.Concat(stop).ToArray(),
                new[] { "INFRINGING", "Infringing", "CONTINUE", "Watch" }.Concat(transitions).ToArray());
            check.State("Infringing", new FsmStateAction[] { Infraction(true), Action<Wait>(a => a.time.Value = 5f) }, "FINISHED", "Watch");
            InfractionChild(infractionsPrefab, id, Category.Norma, check.Build("Check", "Watch"));
        }

        // A reserved node's check: each step on one is an infraction.
        private static void NodeCheck(GameObject infractionsPrefab, InfractionId id, FsmStateAction step)
        {
            var check = new FsmBuilder();
            check.State("Watch", new[] { Infraction(false), step }, "INFRINGING", "Infringing");
            check.State("Infringing", new FsmStateAction[] { Infraction(true), Action<Wait>(a => a.time.Value = 5f) }, "FINISHED", "Watch");
            InfractionChild(infractionsPrefab, id, Category.Norma, check.Build("Check", "Watch"));
        }
    }

    public static class TrafficInfractions
    {
        // The security distance (m) to the vehicles standing around the truck (an accident, a broken car, a parked one).
        public const float SecurityDistance = 6f;

        // The detectors of the Infractions prefab that read the vehicles around the truck.
        public static void AddDetectors(GameObject infractionsPrefab)
        {
            var distance = InfractionObjects.Detector<OperatorsSecurityDistanceInfraction>(infractionsPrefab, InfractionId.OperatorsSecurityDistance, Category.Security);
            TellaDorHost.SetSerializedField(distance, "SecurityDistance", SecurityDistance);
            distance.EntityTags = new List<Tags> { Tags.VehicleStoppedOnRoad, Tags.ParkedVehicle };
        }

        // The detector of the AGX products' Infractions prefab: the forklift moving while it lifts a load (its
        // thresholds the detector's own: forks above 0.5 m, more than 25 kg).
        public static void AddAlgoryxDetectors(GameObject algoryxInfractionsPrefab)
        {
            InfractionObjects.Detector<ForkliftOperationWithCargoInfraction>(algoryxInfractionsPrefab, InfractionId.ForkliftOperationsWithCargo, Category.Security);
        }
    }
}
