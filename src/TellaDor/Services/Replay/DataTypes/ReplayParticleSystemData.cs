/*
 * Describes one particle system in a frame in one of two shapes selected by IsDynamic. Both shapes
 * carry EmissionEnabled, IsEmitting and StartLifeTime; the dynamic shape adds StartColor and
 * MaterialName, and the other adds GoEnabled. Write puts IsDynamic ahead of the shape-specific
 * fields so Read can choose the branch before reaching them, and Equals follows the same split.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayParticleSystemData : ReplayBaseData
    {
        // --------------------------------
        // Properties
        // --------------------------------

        public float StartLifeTime { get; private set; }

        public bool EmissionEnabled { get; private set; }

        public bool GoEnabled { get; private set; }
        public bool IsEmitting { get; private set; }
        public float StartColor { get; private set; }
        public float StartSpeed { get; private set; }
		public float StartSize { get; private set; }
		public string MaterialName { get; private set; }
        public bool IsDynamic { get; private set; }

        // --------------------------------
        // Public methods
        // --------------------------------

        public ReplayParticleSystemData() { }

        /// <summary>
        /// Sets the dynamic shape and leaves GoEnabled false; isDynamic defaults to true here.
        /// </summary>
        public ReplayParticleSystemData(bool emissionEnabled, float startLifeTime, bool isEmitting, float startColor , float startSpeed,float startSize, string materialName, bool isDynamic = true)
        {
            EmissionEnabled = emissionEnabled;
            StartLifeTime = startLifeTime;
            IsEmitting = isEmitting;
            StartColor = startColor;
            MaterialName = materialName;
            StartSpeed = startSpeed;
            StartSize = startSize;
            IsDynamic = isDynamic;
        }

        /// <summary>
        /// Sets the non-dynamic shape, leaving StartColor, StartSpeed and StartSize at zero and
        /// MaterialName null; isDynamic defaults to false.
        /// </summary>
        public ReplayParticleSystemData(bool emissionEnabled, float startLifeTime, bool goEnabled, bool isEmitting, bool isDynamic = false)
        {
            EmissionEnabled = emissionEnabled;
            StartLifeTime = startLifeTime;
            GoEnabled = goEnabled;
            IsEmitting = isEmitting;
            IsDynamic = isDynamic;
        }

        // Read
        public override void Read(BinaryReader reader)
        {
            // The layout is three bools, a four-byte float, then either a float and a
            // length-prefixed string or one more bool, so a non-dynamic entry is 8 bytes.
            // StartSpeed and StartSize are not in the stream and keep whatever the instance
            // already held.
            EmissionEnabled = reader.ReadBoolean();
            IsEmitting = reader.ReadBoolean();
            IsDynamic = reader.ReadBoolean();
            StartLifeTime = reader.ReadSingle();
            if (IsDynamic == true)
            {
                StartColor = reader.ReadSingle();
                MaterialName = reader.ReadString();
            }
            else
            {
                GoEnabled = reader.ReadBoolean();
            }      
        }

        // Write
        public override void Write(BinaryWriter writer)
        {
            writer.Write(EmissionEnabled);
            writer.Write(IsEmitting);
            writer.Write(IsDynamic);
            writer.Write(StartLifeTime);
            if (IsDynamic == true)
            {
                writer.Write(StartColor);
                // BinaryWriter.Write(string) throws on null, so a dynamic entry needs a
                // MaterialName before it is written.
                writer.Write(MaterialName);
            }
            else
            {
                writer.Write(GoEnabled);
			}
		}

        public override bool Equals(object obj)
        {
            ReplayParticleSystemData replayParticleSystemData = obj as ReplayParticleSystemData;
            if(replayParticleSystemData.EmissionEnabled != this.EmissionEnabled)
            {
                return false;
            }

            if(replayParticleSystemData.IsEmitting != this.IsEmitting)
            {
                return false;
            }

            if(!MathUtils.AreEquals(this.StartLifeTime, replayParticleSystemData.StartLifeTime)) 
            {
                return false;
            }

            // Only this instance's IsDynamic picks the branch, and the other's flag is not
            // compared. The dynamic branch calls Equals on MaterialName, which must be non-null.
            if(this.IsDynamic)
            {
				if (!MathUtils.AreEquals(this.StartColor, replayParticleSystemData.StartColor))
				{
					return false;
				}

				if (!this.MaterialName.Equals(replayParticleSystemData.MaterialName))
				{
					return false;
				}
			}
            else if (replayParticleSystemData.GoEnabled != this.GoEnabled)
            {
                return false;
            }
           
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
        }
    }
}
