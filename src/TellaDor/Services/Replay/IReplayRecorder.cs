using System;
using System.IO;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records one aspect of a GameObject into its own stream, every Rate frames.
    /// </summary>
    public interface IReplayRecorder
    {
        /// <summary>
        /// Raised when the recorder goes away before the end of the record (its stream is complete then).
        /// </summary>
        event Action<IReplayRecorder> OnDispose;

        int Rate { get; }

        MemoryStream RecordStream { get; }

        void Record(int index);
    }
}
