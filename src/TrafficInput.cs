/*
 * Turns instructor-panel input messages into traffic actions each tick: spawning obstacles,
 * crossing entities, vehicles, a train or a jam, clearing traffic, and changing obstacle
 * difficulty or traffic intensity. Init builds one delegate per action. Obstacle spawners read the
 * current difficulty when invoked, so a change affects the next spawn. Difficulty maps to a spawn
 * distance, which is also sent to the server. Intensity maps to a fraction written to the traffic
 * service, and that service's change event snaps the local level to the nearest of four steps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using Zenject;

public class TrafficInput : BasicPIInputProxy
{
    /// <summary>
    /// Starts at Medium, which maps to the 50 m spawn distance.
    /// </summary>
    private TDifficulty currentObstacleDifficulty = TDifficulty.Medium;

    [Inject]
    private ITrafficService trafficService;
    [Inject]
    private INetworkMessageService netService;

    /// <summary>
    /// Spawn distance per difficulty: the harder the difficulty, the closer the spawn (Hard 30,
    /// Medium 50, Easy 100).
    /// </summary>
    private Dictionary<TDifficulty, float> distancesToDifficulty;
    /// <summary>
    /// Fraction per intensity level, from 0 for None up to 1 for Many.
    /// </summary>
    private Dictionary<TrafficIntensity, float> trafficIntensity;
    /// <summary>
    /// Holds the enum's default until the intensity event fires or a level is set.
    /// </summary>
    private TrafficIntensity currentTrafficIntensity;
    
    private Action trafficAccident;
    private Action trafficBrokenCar;
    private Action trafficEmcyCar;
    private Action trafficPedestrian0;
    private Action trafficAnimal;
    private Action trafficDog;
    private Action trafficHorse;
    private Action trafficCow;
    private Action trafficPig;
    private Action trafficBicycle;
    private Action trafficTwister;
    
    private Action trafficIntensityNone;
    private Action trafficIntensityLow;
    private Action trafficIntensityMid;
    private Action trafficIntensityHigh;

    /// <summary>
    /// The names and levels differ: Difficult selects Medium, Easy selects Easy, and Immediate
    /// selects Hard.
    /// </summary>
    private Action trafficObstacleDifficult;
    private Action trafficObstacleEasy;
    private Action trafficObstacleImmediate;

    private Action trafficObstacleUp;
    private Action trafficObstacleDown;
    private Action trafficIntensityUp;
    private Action trafficIntensityDown;

    private Action trafficTrain;
    
    private Action trafficOvertaking;
    private Action trafficSlowVehicle;
    private Action trafficJam;

    protected override void Init()
    {
        trafficAccident     = () => trafficService.SpawnAccidentByDifficulty(currentObstacleDifficulty);
        trafficBrokenCar    = () => trafficService.SpawnBrokenCarByDifficulty(currentObstacleDifficulty);
        // The dictionary is only read when the delegate runs, so it just has to be built before
        // the first Tick, not before this line.
        trafficEmcyCar      = () => trafficService.SpawnVehicleByDistance(TVehicleType.emergency, distancesToDifficulty[currentObstacleDifficulty]);

        trafficPedestrian0  = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.pedestrian, currentObstacleDifficulty);
        trafficAnimal       = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.animal, currentObstacleDifficulty);
        trafficDog          = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.dog, currentObstacleDifficulty);
        trafficHorse        = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.horse, currentObstacleDifficulty);
        trafficCow          = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.cow, currentObstacleDifficulty);
        trafficPig          = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.pig, currentObstacleDifficulty);
        trafficBicycle      = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.bicycle, currentObstacleDifficulty);
        trafficTwister      = () => trafficService.SpawnCrossingEntityByDifficulty(TCrossingEntityType.tornado, currentObstacleDifficulty);
        
        trafficOvertaking   = () => trafficService.SpawnVehicleForOvertaking(distancesToDifficulty[currentObstacleDifficulty]);
        trafficSlowVehicle  = () => trafficService.SpawnSlowVehicle(distancesToDifficulty[currentObstacleDifficulty]);
        trafficJam          = () => trafficService.CreateTrafficJam();

        trafficIntensityNone = () => SetTrafficIntensity(TrafficIntensity.None);
        trafficIntensityLow = () => SetTrafficIntensity(TrafficIntensity.Few);
        trafficIntensityMid = () => SetTrafficIntensity(TrafficIntensity.Medium);
        trafficIntensityHigh = () => SetTrafficIntensity(TrafficIntensity.Many);

        trafficObstacleDifficult = () => SetObstacleDifficulty(TDifficulty.Medium);
        trafficObstacleEasy = () => SetObstacleDifficulty(TDifficulty.Easy);
        trafficObstacleImmediate = () => SetObstacleDifficulty(TDifficulty.Hard);

        trafficObstacleUp = () => SetObstacleDifficulty(GetNextObstacleDifficulty(true));
        trafficObstacleDown = () => SetObstacleDifficulty(GetNextObstacleDifficulty(false));

        trafficIntensityUp = () => SetTrafficIntensity(GetNextTrafficIntensity(true));
        trafficIntensityDown = () => SetTrafficIntensity(GetNextTrafficIntensity(false));

        trafficTrain = () => trafficService.SpawnTrainInLevelCrossing();
        // Keeps currentTrafficIntensity in step with intensity changes reported by the service.
        trafficService.OnTrafficIntensityChanged += OnTrafficIntensityChanged;
        // Registers the spawn-distance message type that SetObstacleDifficulty sends.
        netService.RegisterServerBroadcastOthers<CrossingSpawnDistanceNetMessage>(NetMessageType.PI_SPAWNDISTANCE);

        // This runs after the delegates are built, which is fine because they only read the
        // dictionaries when invoked.
        InitDataStructures();
    }
    
    private void InitDataStructures()
    {
        distancesToDifficulty = new Dictionary<TDifficulty, float>();
        distancesToDifficulty.Add(TDifficulty.Hard, 30.0f);
        distancesToDifficulty.Add(TDifficulty.Medium, 50.0f);
        distancesToDifficulty.Add(TDifficulty.Easy, 100.0f);

        trafficIntensity = new Dictionary<TrafficIntensity, float>();
        // The values are parsed with the invariant culture, so the decimal point reads the same
        // under any system locale.
        trafficIntensity.Add(TrafficIntensity.None, float.Parse("0.00", NumberStyles.Float, CultureInfo.InvariantCulture));
        trafficIntensity.Add(TrafficIntensity.Few,float.Parse("0.33", NumberStyles.Float, CultureInfo.InvariantCulture));
        trafficIntensity.Add(TrafficIntensity.Medium, float.Parse("0.66", NumberStyles.Float, CultureInfo.InvariantCulture));
        trafficIntensity.Add(TrafficIntensity.Many, float.Parse("1.00", NumberStyles.Float, CultureInfo.InvariantCulture));
    }

    protected override bool IsReady()
    {
        return trafficService.IsServiceReady;
    }

    protected override void Tick()
    {
        // Every message is checked on every tick in this order, so several actions can fire in one
        // tick.
        CheckInputAndDo(PIMessageId.PI_CLEARTRAFFIC, trafficService.ClearTraffic);
        CheckInputAndDo(PIMessageId.PI_CLEARCROSSING, trafficService.ClearCrossingEntities);
        CheckInputAndDo(PIMessageId.PI_ACCIDENT, trafficAccident);
        CheckInputAndDo(PIMessageId.PI_BROKENCAR, trafficBrokenCar);
        CheckInputAndDo(PIMessageId.PI_EMCYCAR, trafficEmcyCar);

        CheckInputAndDo(PIMessageId.PI_PEDESTRIAN, trafficPedestrian0);
        CheckInputAndDo(PIMessageId.PI_ANIMAL, trafficAnimal);
        CheckInputAndDo(PIMessageId.PI_DOG, trafficDog);
        CheckInputAndDo(PIMessageId.PI_HORSE, trafficHorse);
        CheckInputAndDo(PIMessageId.PI_COW, trafficCow);
        CheckInputAndDo(PIMessageId.PI_PIG, trafficPig);
        CheckInputAndDo(PIMessageId.PI_BICYCLIST, trafficBicycle);
        CheckInputAndDo(PIMessageId.PI_TWISTER, trafficTwister);

        CheckInputAndDo(PIMessageId.PI_TRAFFICNONE, trafficIntensityNone);
        CheckInputAndDo(PIMessageId.PI_TRAFFICFEW, trafficIntensityLow);
        CheckInputAndDo(PIMessageId.PI_TRAFFICMEDIUM, trafficIntensityMid);
        CheckInputAndDo(PIMessageId.PI_TRAFFICMANY, trafficIntensityHigh);

        CheckInputAndDo(PIMessageId.PI_TRAFFICOBSTACLEDIFFICULT, trafficObstacleDifficult);
        CheckInputAndDo(PIMessageId.PI_TRAFFICOBSTACLEEASY, trafficObstacleEasy);
        CheckInputAndDo(PIMessageId.PI_TRAFFICOBSTACLEIMMEDIATE, trafficObstacleImmediate);
        // For Up and Down, GetNextObstacleDifficulty already assigns the new level;
        // SetObstacleDifficulty assigns it again and sends the distance.
        CheckInputAndDo(PIMessageId.PI_TRAFFICOBSTACLEDOWN, trafficObstacleDown);
        CheckInputAndDo(PIMessageId.PI_TRAFFICOBSTACLEUP, trafficObstacleUp);
        CheckInputAndDo(PIMessageId.PI_TRAFFINTENSITYDOWN, trafficIntensityDown);
        CheckInputAndDo(PIMessageId.PI_TRAFFINTENSITYUP, trafficIntensityUp);

        CheckInputAndDo(PIMessageId.PI_TRAINCROSSING, trafficTrain);

        CheckInputAndDo(PIMessageId.PI_TRAFFICOVERTAKING, trafficOvertaking);
        CheckInputAndDo(PIMessageId.PI_TRAFFICSLOWVEHICLE, trafficSlowVehicle);
        CheckInputAndDo(PIMessageId.PI_TRAFFICJAM, trafficJam);
    }

    private void SetObstacleDifficulty(TDifficulty obstacleDifficulty)
    {
        currentObstacleDifficulty = obstacleDifficulty;

        // Sends the distance for the new level to the server, for example 30 for Hard.
        netService.ClientSendMessageToServer(NetMessageType.PI_SPAWNDISTANCE, new CrossingSpawnDistanceNetMessage(distancesToDifficulty[currentObstacleDifficulty]));
    }

    private TDifficulty GetNextObstacleDifficulty(bool UpLevel)
    {
        if (UpLevel)
        {
            // Steps by one in the enum's underlying values. If the neighbouring value is not
            // defined, the current level is returned unchanged, so the ends clamp.
            if (Enum.IsDefined(typeof(TDifficulty), currentObstacleDifficulty + 1))
                return currentObstacleDifficulty = currentObstacleDifficulty + 1;
        }
        else
        {
            if (Enum.IsDefined(typeof(TDifficulty), currentObstacleDifficulty - 1))
                return currentObstacleDifficulty = currentObstacleDifficulty - 1;

        }

        return currentObstacleDifficulty;
    }

    private TrafficIntensity GetNextTrafficIntensity(bool UpIntensity)
    {
        if (UpIntensity)
        {
            // Uses the same step-and-clamp rule as obstacle difficulty, applied to the intensity
            // levels.
            if (Enum.IsDefined(typeof(TrafficIntensity), currentTrafficIntensity + 1))
                return currentTrafficIntensity = currentTrafficIntensity + 1;
        }
        else
        {
            if (Enum.IsDefined(typeof(TrafficIntensity), currentTrafficIntensity - 1))
                return currentTrafficIntensity = currentTrafficIntensity - 1;

        }

        return currentTrafficIntensity;
    }

    // The service's intensity (the exercise's TRAFFIC_INTENSITY at the start) is the one of the four nearest to it.
    private void OnTrafficIntensityChanged(float intensity)
    {
        // Picks the level whose fraction is closest. For 0.5, the gaps are 0.5, 0.17, 0.16 and
        // 0.5, so Medium (0.66) wins.
        currentTrafficIntensity = trafficIntensity.OrderBy(i => Math.Abs(i.Value - intensity)).First().Key;
    }

    private void SetTrafficIntensity(TrafficIntensity intensity)
    {
        currentTrafficIntensity = intensity;
        // Besides recording the level, this writes the matching fraction to the service; Few, for
        // example, writes 0.33.
        trafficService.TrafficIntensity = trafficIntensity[intensity];
    }
}
