/*
 * Collects the local copy paths of one downloaded session and sorts each path into the replay or
 * telemetry slot by the prefix it contains.
 */
namespace TellaDor.Services.RemoteFile
{
    public class RemoteFileDownloadPaths
    {
		public string ReplayPath { get; private set; }
		public string TelemetryPath { get; private set; }

        /// <summary>
        /// A path containing both prefixes fills both slots. A later matching path replaces an
        /// earlier one, and a path matching neither prefix is ignored.
        /// </summary>
        public void AddPath(string s)
        {
            if (s.Contains(RemoteFileConstants.REPLAY_FILE_BASE))
            {
                ReplayPath = s;
            }
            if (s.Contains(RemoteFileConstants.TELEMETRY_FILE_BASE))
            {
                TelemetryPath = s;
            }
        }
	}
}
