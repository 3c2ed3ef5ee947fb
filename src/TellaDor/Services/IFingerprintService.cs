using System;

namespace TellaDor.Services
{
    /// <summary>
    /// Interface for Finger print service. Reads finger print asynchronously
    /// </summary>
    public interface IFingerprintService: IGlobalService
    {
        /// <summary>
        /// Gets the socrates fingerprint. null if not read
        /// </summary>
        /// <value>The socrates fingerprint.</value>
        string SocratesFingerprint { get; }

        /// <summary>
        /// Gets the ProSimulador fingerprint. null if not read
        /// </summary>
        /// <value>The ProSimulador fingerprint.</value>
        string ProSimuladorFingerprint { get; }

        /// <summary>
        /// Gets the WSQ fingerprint. null if not read
        /// </summary>
        /// <value>The WSQ fingerprint.</value>
        string WSQFingerprint { get; }

        /// <summary>
        /// Occurs when is working answer received only called when the services found a no null value in the current service callbacks
        /// </summary>
        event Action<bool> IsWorkingAnswerReceived;

        /// <summary>
        /// Occurs when read fingerprint done only called when the services found a no null value in the current service callbacks
        /// </summary>
        event Action<bool> ReadFingerprintDone;
        
        /// <summary>
        /// Checks if an external library is launched (WSD8 or Daon)
        /// </summary>
        void CheckIsWorking();

        /// <summary>
        /// Initializes the fingerprint read
        /// </summary>
        void ReadFingerPrint();

        /// <summary>
        /// Cancels the fingerprint read
        /// </summary>
        void CancelRead();
    }
}
