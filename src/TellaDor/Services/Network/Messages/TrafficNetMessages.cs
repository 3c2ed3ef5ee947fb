/*
 * Defines the network messages for traffic, environment, error and exercise data. Each one writes
 * its fields to a NetworkWriter in a fixed order, and its Deserialize reads them back in that same
 * order. A change to one side therefore has to be made on the other as well. Most enums travel as
 * 16-bit shorts and counts are written ahead of their elements. Each message keeps the field
 * values it last read or was built with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using X2.Services.Configuration.ExerciseConfiguration;
using X2.Services.ExerciseConfiguration;
using Debug = SimuLogger.Debug;

namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// Announces a motor vehicle: two network ids, a menu key and the vehicle's breakdown ids.
    /// </summary>
    public class MotorVehicleInitNetMessage : BaseNetMessage
    {
        public NetworkInstanceId InstanceId { get; private set; }
        public NetworkInstanceId InstanceGraphicId { get; private set; }
        public string MenuKey { get; private set; }
        
        public List<VehicleDynamics.Breakdown.Id> VehicleBreakdownsList;
        /// <summary>
        /// Sets how many breakdown ids are written and read. With Length 2 and a list of three ids,
        /// only the first two are sent, and the receiver rebuilds a list of two.
        /// </summary>
        public int Length;

        public MotorVehicleInitNetMessage()
        {
        }

        public MotorVehicleInitNetMessage(NetworkInstanceId instanceId,
            NetworkInstanceId netGraphicId, string menuKey, int length, List<VehicleDynamics.Breakdown.Id> vehicleBreakdowns)
        {
            InstanceId = instanceId;
            InstanceGraphicId = netGraphicId;
            MenuKey = menuKey;
            VehicleBreakdownsList = vehicleBreakdowns;
            Length = length;
        }

        public override void Deserialize(NetworkReader reader)
        {
            InstanceId = reader.ReadNetworkId();
            InstanceGraphicId = reader.ReadNetworkId();
            MenuKey = reader.ReadString();
            Length = reader.ReadInt32();
            var vbk = new VehicleDynamics.Breakdown.Id[Length];
            for (var i = 0; i < Length; i++)
            {
                // Each breakdown id travels as a 32-bit int and is cast back to the enum here.
                vbk[i] = (VehicleDynamics.Breakdown.Id) reader.ReadInt32();
            }
                
            VehicleBreakdownsList = vbk.ToList();

        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(InstanceId);
            writer.Write(InstanceGraphicId);
            writer.Write(MenuKey);
            writer.Write(Length);
            // The list has to hold at least Length entries, or the index goes out of range.
            for (var i = 0; i < Length; i++)
            {
                writer.Write((int) VehicleBreakdownsList[i]);
            }
        }
    }

    public class NetIdentityNetMessage : BaseNetMessage
    {
        public NetworkInstanceId instanceId;

        public NetIdentityNetMessage()
        {
        }

        public NetIdentityNetMessage(NetworkInstanceId instanceId)
        {
            this.instanceId = instanceId;
        }

        public override void Deserialize(NetworkReader reader)
        {
            instanceId = reader.ReadNetworkId();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(instanceId);
        }
    }

    /// <summary>
    /// Sends a list of network instance ids with a 16-bit count in front.
    /// </summary>
    public class MultipleNetIdentityNetMessage : BaseNetMessage
    {
        public List<NetworkInstanceId> instancesId;

        public MultipleNetIdentityNetMessage()
        {
        }

        public MultipleNetIdentityNetMessage(List<NetworkInstanceId> otherInstances)
        {
            // The list is copied, so changes the caller makes to its own list later do not alter
            // this message.
            instancesId = new List<NetworkInstanceId>(otherInstances);
        }

        public override void Serialize(NetworkWriter writer)
        {
            // The count is narrowed to a short, so the list has to stay within the range of a
            // short.
            writer.Write((short) instancesId.Count);

            foreach (var inst in instancesId)
            {
                writer.Write(inst);
            }
        }

        public override void Deserialize(NetworkReader reader)
        {
            // Reading always starts from a new list, so a reused message never keeps ids from an
            // earlier read.
            instancesId = new List<NetworkInstanceId>();

            var count = reader.ReadInt16();
            for (var i = 0; i < count; i++)
            {
                instancesId.Add(reader.ReadNetworkId());
            }
        }
    }

    /// <summary>
    /// Sends one infraction: two ids narrowed to shorts, then a string.
    /// </summary>
    public class InfractionNetMessage : BaseNetMessage
    {
        public InfractionNetData Data { get; set; }
        
        public InfractionNetMessage()
        {
            Data = new InfractionNetData();
        }
        ~InfractionNetMessage()
        {
            Data = null;
        }

        public void AddData(int infId, int catId, string loc)
        {
            Data.infractionId = infId;
            Data.categoryId = catId;
            Data.locution = loc;
        }
        
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((short)Data.infractionId);
            writer.Write((short) Data.categoryId);
            writer.Write( Data.locution);
        }

        public override void Deserialize(NetworkReader reader)
        {
            Data.infractionId = reader.ReadInt16();
            Data.categoryId = reader.ReadInt16();
            Data.locution = reader.ReadString();
        }
    }

    /// <summary>
    /// Sends the whole environment state: five enum values as shorts, then the modifier on/off map
    /// as a count and key/flag pairs.
    /// </summary>
    public class EnvironmentConfigurationNetMessage : BaseNetMessage
    {
        public EnvironmentParams.TDaytime Daytime { get; private set; }
        public EnvironmentParams.TWeather Weather { get; private set; }
        public EnvironmentParams.TIntensity Intensity { get; private set; }
        public EnvironmentParams.TDirection DirectionWind { get; private set; }
        public EnvironmentParams.TIntensity IntensityWind { get; private set; }
        public Dictionary<EnvironmentParams.TModifier, bool> CurrentModifierEventsState { get; } = new Dictionary<EnvironmentParams.TModifier, bool>();

        
        public EnvironmentConfigurationNetMessage()
        {
            // Replaces the dictionary that the property initializer already created with another
            // empty one.
            CurrentModifierEventsState= new Dictionary<EnvironmentParams.TModifier, bool>();
        }

        public EnvironmentConfigurationNetMessage(IEnvironmentConfiguration environmentConfig)
        {
            this.Daytime = environmentConfig.CurrentDaytime;
            this.Weather = environmentConfig.CurrentWeather;
            Intensity = environmentConfig.CurrentIntensity;
            DirectionWind = environmentConfig.CurrentDirectionWind;
            IntensityWind = environmentConfig.CurrentIntensityWind;
            // Keeps the dictionary reference that the configuration returns; no copy is made here.
            CurrentModifierEventsState = environmentConfig.CurrentModifierEventsState;
        }

        public override void Deserialize(NetworkReader reader)
        {
            Daytime = (EnvironmentParams.TDaytime)reader.ReadInt16();
            Weather = (EnvironmentParams.TWeather)reader.ReadInt16();
            Intensity = (EnvironmentParams.TIntensity)reader.ReadInt16();
            DirectionWind = (EnvironmentParams.TDirection)reader.ReadInt16();
            IntensityWind = (EnvironmentParams.TIntensity)reader.ReadInt16();

            // Clearing first means that reading into a reused message leaves only the entries that
            // were received.
            CurrentModifierEventsState.Clear();
            var elementsCount = reader.ReadInt16();
            for(var i = 0 ; i < elementsCount ; i ++)
            {
                // C# evaluates arguments left to right, so the key short is read before its bool,
                // which matches the write order. A repeated key in the stream would make Add
                // throw.
                CurrentModifierEventsState.Add((EnvironmentParams.TModifier)reader.ReadInt16(), reader.ReadBoolean());
            }
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((short)Daytime);
            writer.Write((short)Weather);
            writer.Write((short)Intensity);
            writer.Write((short)DirectionWind);
            writer.Write((short)IntensityWind);

            writer.Write((short)CurrentModifierEventsState.Count);
            foreach (var pair in CurrentModifierEventsState)
            {
                writer.Write((short)pair.Key);
                writer.Write(pair.Value);
            }
        }
    }

    /// <summary>
    /// Sends a single weather value as a short.
    /// </summary>
    public class ChangeEnvironmentWeatherNetMessage : BaseNetMessage
    {
        public EnvironmentParams.TWeather modifierType;

        public ChangeEnvironmentWeatherNetMessage()
        {
            
        }

        public ChangeEnvironmentWeatherNetMessage(EnvironmentParams.TWeather type)
        {
            modifierType = type;
        }

        public override void Deserialize(NetworkReader reader)
        {
            modifierType = (EnvironmentParams.TWeather)reader.ReadInt16();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((short)modifierType);
        }
    }

    /// <summary>
    /// Sends an error code as a short.
    /// </summary>
    public class ErrorNetMessage : BaseNetMessage
    {
        public NetError errorId;

        public ErrorNetMessage()
        {
            
        }

        public ErrorNetMessage(NetError id)
        {
            errorId = id;
        }

        public override void Deserialize(NetworkReader reader)
        {
            errorId = (NetError) reader.ReadInt16();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((short) errorId);
        }
    }

    /// <summary>
    /// Sends one 32-bit float.
    /// </summary>
    public class FloatNetMessage : BaseNetMessage
    {
        public float value;

        public FloatNetMessage()
        {
        }

        public FloatNetMessage(float distance)
        {
            this.value = distance;
        }

        public override void Deserialize(NetworkReader reader)
        {
            this.value = reader.ReadSingle();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(this.value);
        }
    }

    /// <summary>
    /// Sends one 32-bit int.
    /// </summary>
    public class IntNetMessage : BaseNetMessage
    {
        public int value;

        public IntNetMessage()
        {
        }

        public IntNetMessage(int value)
        {
            this.value = value;
        }

        public override void Deserialize(NetworkReader reader)
        {
            this.value = reader.ReadInt32();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(this.value);
        }
    }

    /// <summary>
    /// Sends a single float distance.
    /// </summary>
    public class CrossingSpawnDistanceNetMessage : BaseNetMessage
    {
        public float distance;

        public CrossingSpawnDistanceNetMessage()
        {
        }

        public CrossingSpawnDistanceNetMessage(float distance)
        {
            this.distance = distance;
        }

        public override void Deserialize(NetworkReader reader)
        {
            this.distance = reader.ReadSingle();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(this.distance);
        }
    }

    /// <summary>
    /// Sends a modifier's type as an int, followed by its configuration id string.
    /// </summary>
    public class ChangeEnvironmentModifierNetMessage : BaseNetMessage
    {
        public EnvironmentUtils.ModifierType type;
        public string id;

        public ChangeEnvironmentModifierNetMessage(IModifierEnvironment modifier)
        {
            type = EnvironmentUtils.GetModifierType(modifier);

            // If the modifier's type is Invalid, id is left unset.
            if (!type.Equals(EnvironmentUtils.ModifierType.Invalid))
                id = modifier.ConfigurationId;
        }

        public ChangeEnvironmentModifierNetMessage(EnvironmentUtils.ModifierType modifierType, string modifierName)
        {
            type = modifierType;
            id = modifierName;
        }

        public override void Deserialize(NetworkReader reader)
        {
            type = (EnvironmentUtils.ModifierType) reader.ReadInt32();
            id = reader.ReadString();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((Int32) type);
            writer.Write(id);
        }
    }

    /// <summary>
    /// Sends a network identity by way of the writer's NetworkIdentity support. The receiving side
    /// resolves it back to its own object.
    /// </summary>
    public class DestroyRequestNetMessage : BaseNetMessage
    {
        public UnityEngine.Networking.NetworkIdentity identity;

        public DestroyRequestNetMessage()
        {
        }

        public DestroyRequestNetMessage(UnityEngine.Networking.NetworkIdentity identity)
        {
            this.identity = identity;
        }

        public override void Deserialize(NetworkReader reader)
        {
            identity = reader.ReadNetworkIdentity();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(identity);
        }
    }

    /// <summary>
    /// Sends the on/off flag for a deformable surface, followed by the snow thickness mode as an
    /// int.
    /// </summary>
    public class DeformableSurfaceMessage : BaseNetMessage
    {
        public bool value;
        
        public ThicknessSnowMode thicknessSnowMode;

        public DeformableSurfaceMessage()
        {
        }

        public DeformableSurfaceMessage(bool enable, ThicknessSnowMode thickness)
        {
            value = enable;
            thicknessSnowMode = thickness;
        }

        public override void Deserialize(NetworkReader reader)
        {
            this.value = reader.ReadBoolean();
            this.thicknessSnowMode = (ThicknessSnowMode)reader.ReadInt32();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(this.value);
            writer.Write((Int32) thicknessSnowMode);
        }
    }

    /// <summary>
    /// Carries no payload, so only the message itself arrives.
    /// </summary>
    public class EmptyNetMessage : BaseNetMessage
    {
        
        public EmptyNetMessage()
        {
        }
    }

    /// <summary>
    /// Sends the exercise identity texts and a string-to-string parameter map.
    /// </summary>
    public class ExerciseParametersNetMessage : BaseNetMessage
    {

        public IExerciseConfiguration ExerciseConfiguration { get; set; }

        public Dictionary<string, string> ExerciseParameters { get; set; }

        public ExerciseParametersNetMessage()
        {
            if (ExerciseParameters == null)
            { 
                ExerciseParameters = new Dictionary<string, string>();
            }

        }

        public ExerciseParametersNetMessage(IExerciseConfiguration exerciseConfiguration,
            Dictionary<string, string> exerciseParameters)
        {
            this.ExerciseConfiguration = exerciseConfiguration;
            ExerciseParameters = exerciseParameters;
        }

        /// <summary>
        /// Order on the wire: template id, configuration id, title, description, parameter count as
        /// text, then the key/value pairs.
        /// </summary>
        public override void Deserialize(NetworkReader reader)
        {
            var template = new ExerciseTemplate();
            
            template.Id = reader.ReadString();

            // The rebuilt configuration wraps a template that has only its Id set.
            ExerciseConfiguration = new ExerciseConfiguration(template);
            ExerciseConfiguration.Id = reader.ReadString();
            ExerciseConfiguration.Title = reader.ReadString();
            ExerciseConfiguration.Description = reader.ReadString();
            // The count arrives as decimal text. A value that is not numeric makes int.Parse throw
            // a FormatException.
            var length = int.Parse(reader.ReadString());
            
            for (var i = 0; i < length; i++)
            {
                var key = reader.ReadString();
                var value = reader.ReadString();
                // Entries go into the existing dictionary without clearing it. The indexer
                // overwrites a repeated key instead of throwing.
                ExerciseParameters[key] = value;
                key = string.Empty;
            }
        }

        public override void Serialize(NetworkWriter writer)
        {
            var template = this.ExerciseConfiguration.ExerciseTemplate;
            writer.Write(template.Id);
            writer.Write(this.ExerciseConfiguration.Id);
            writer.Write(this.ExerciseConfiguration.Title);
            writer.Write(this.ExerciseConfiguration.Description);
            // The count is written as a string so that the int.Parse in Deserialize can read it.
            writer.Write(ExerciseParameters.Keys.Count.ToString());
            foreach (var key in ExerciseParameters.Keys)
            {
                var value = ExerciseParameters[key];
                writer.Write(key);
                writer.Write(value);
            }
        }
    }
}
