// The priority infractions of the traffic (host/Traffic.cs), children of the Infractions prefab beside the other
// traffic-rule checks (TrafficInfractions.cs), each an InfractionFSM with its "Check" FSM, whose actions read the
// truck's perception (its priority sensor, fed by the traffic service's signals and vehicles behind):
//   an emergency vehicle obstructed (HasEmergencyVehicle, GivePriorityToEmergencyVehicle): Watch (Infraction false,
//     HasEmergencyVehicle within its default 200 m, stored in Distance) -EMERGENCY-> Giving (GivePriorityToEmergencyVehicle
//     within Distance; for EmergencyPriorityTime) -CONTINUE-> Watch once it is no longer behind;
//     Giving -OBSTRUCTING-> (its Wait's end) Infringing (Infraction true, for 5 s) -FINISHED-> Watch;
//   a level crossing run on red (DoStopAtTrafficLight with checkRailway): the red light's check, whose infraction is
//     only that of a light that guards a railway.
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using TellaDor.PlayMaker.Actions;
using TellaDor.Services.Infraction;
using UnityEngine;

namespace TellaDor.Host
{
    public static partial class ProductFsms
    {
        // The time (s) that the user vehicle has to let the emergency vehicle behind it pass (the asset's Wait).
        public const float EmergencyPriorityTime = 10f;

        // The priority infraction checks, children of the Infractions prefab.
        public static void AddPriorityInfractionChecks(GameObject infractionsPrefab)
        {
            var distance = new FsmFloat { Name = "Distance" };
            var check = new FsmBuilder();
            check.State("Watch", new FsmStateAction[]
            {
                Infraction(false),
                Action<HasEmergencyVehicle>(a => { a.sendEvent = Event("EMERGENCY"); a.distance = distance; })
            }, "EMERGENCY", "Giving");
            check.State("Giving", new FsmStateAction[]
            {
                Action<GivePriorityToEmergencyVehicle>(a => { a.sendContinueEvent = Event("CONTINUE"); a.distance = distance; }),
                Action<Wait>(a => { a.time.Value = EmergencyPriorityTime; a.finishEvent = Event("OBSTRUCTING"); })
            }, "CONTINUE", "Watch", "OBSTRUCTING", "Infringing");
            check.State("Infringing", new FsmStateAction[] { Infraction(true), Action<Wait>(a => a.time.Value = 5f) }, "FINISHED", "Watch");
            InfractionChild(infractionsPrefab, InfractionId.ObstructionToEmergencyVehicles, Category.Norma, check.Build("Check", "Watch"));

            var speed = new FsmFloat { Name = "Speed" };
            SignalCheck(infractionsPrefab, InfractionId.ToRunARailway, "RED",
                Action<HasRedTrafficLight>(a => { a.sendEvent = Event("RED"); a.everyFrame = true; }),
                StopAtTrafficLight(speed, true, "INFRINGING"), speed);
        }
    }
}
