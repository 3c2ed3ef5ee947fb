using System;
using System.IO;
using System.Linq;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.RemoteFile;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    // The remote file service: the index (Info.txt) and the download of a session's replay and telemetry from the simulator's Telemetry share (this machine's: C:/\Telemetry under the working folder).
    public class RemoteFileTests
    {
        [Fact]
        public void ReloadIndexesTheReplaysOfTheShareAndTheirSessionsAreListed()
        {
            using (var share = new LocalShare())
            {
                var sid = share.NewSessionId();
                share.WriteReplay(sid, "2024/05/06", "10:30", "Ana Ruiz", "City", "Truck");
                var reloaded = false;

                share.Service.ReloadRemoteFolderInfo(RemoteFileConstants.LOCAL_DIRECTORY, () => reloaded = true);

                Assert.True(UnityHost.RunUntil(() => reloaded, 60));
                // Info.txt holds one line per replay in the share: the session id, then the
                // header's five fields, separated by ";".
                Assert.Equal(new[] { sid + ";2024/05/06;10:30;Ana Ruiz;City;Truck" }, File.ReadAllLines(Path.Combine(share.Folder, "Info.txt")));
                var session = Assert.Single(share.Service.GetAllRemoteReplays(RemoteFileConstants.LOCAL_DIRECTORY));
                Assert.Equal((sid, "2024/05/06", "10:30", "Ana Ruiz", "City", "Truck"), (session.SessionID, session.Date, session.Hour, session.StudentName, session.Scenery, session.Vehicle));
                // Reading the header leaves the share's replay where it was.
                Assert.True(File.Exists(Path.Combine(share.Folder, "replay_" + sid + ".smkr")));
            }
        }

        [Fact]
        public void DownloadCopiesTheSessionsReplayAndTelemetryIntoTemp()
        {
            using (var share = new LocalShare())
            {
                var sid = share.NewSessionId();
                share.WriteReplay(sid, "2024/05/06", "10:30", "Ana Ruiz", "City", "Truck");
                File.WriteAllText(Path.Combine(share.Folder, "telemetry_" + sid + ".smkt"), "Timestamp;Speed;Replay");
                // A second session whose id differs only in its first character, so the download
                // must match the whole id.
                share.WriteReplay("1" + sid.Substring(1), "2024/05/07", "11:00", "Luis", "City", "Bus");

                var paths = share.Service.DownloadRemoteReplay(RemoteFileConstants.LOCAL_DIRECTORY, sid);

                Assert.Equal(RemoteFileConstants.COPY_PATH + "replay_" + sid + ".smkr", paths.ReplayPath);
                Assert.Equal(RemoteFileConstants.COPY_PATH + "telemetry_" + sid + ".smkt", paths.TelemetryPath);
                Assert.Equal(File.ReadAllBytes(Path.Combine(share.Folder, "replay_" + sid + ".smkr")), File.ReadAllBytes(paths.ReplayPath));
                Assert.Equal("Timestamp;Speed;Replay", File.ReadAllText(paths.TelemetryPath));
            }
        }

        // The program started in the player's working folder (the data folder's parent, where it makes Temp/, the
        // downloads' folder), then the working folder moved to a temporary one that holds the local share.
        private sealed class LocalShare : IDisposable
        {
            private readonly string previousFolder = Directory.GetCurrentDirectory();
            private readonly RunningProgram program;

            public LocalShare()
            {
                // Started from the data folder's parent, so the program makes its Temp/ there and
                // downloads land in it.
                Directory.SetCurrentDirectory(Path.GetDirectoryName(TellaDorHost.FindDataFolder()));
                try
                {
                    program = new RunningProgram(true);
                    var workingFolder = Directory.CreateTempSubdirectory().FullName;
                    // Changed only after the program started, so Temp/ stays where it was while
                    // the share is looked up from the new folder.
                    Directory.SetCurrentDirectory(workingFolder);
                    Folder = Directory.CreateDirectory(Path.Combine(workingFolder, "C:", "\\Telemetry")).FullName;
                    Service = program.Resolve<IRemoteFileService>();
                }
                catch
                {
                    // A constructor that throws is never disposed by the using block, so the
                    // working folder is restored here.
                    Dispose();
                    throw;
                }
            }

            public string Folder { get; }

            public IRemoteFileService Service { get; }

            // Unique, so that copies left in Temp/ by earlier runs are not taken for this one's.
            public string NewSessionId()
            {
                // Ticks has 18 digits today, so the id is "9" followed by the last 10 digits, 11
                // characters in all.
                return "9" + DateTime.Now.Ticks.ToString().Substring(8);
            }

            // An uncompressed replay (.smkr): its version, then the session header.
            public void WriteReplay(string sid, string date, string hour, string student, string scenery, string vehicle)
            {
                using (var writer = new BinaryWriter(File.Create(Path.Combine(Folder, "replay_" + sid + ".smkr"))))
                {
                    // The version as a four-byte int, then -3 ahead of the header fields, as
                    // ReplayFileTests writes a replay that has a header. Each string is
                    // length-prefixed.
                    writer.Write(0);
                    writer.Write(-3);
                    foreach (var field in new[] { date, hour, student, scenery, vehicle })
                    {
                        writer.Write(field);
                    }
                }
            }

            public void Dispose()
            {
                program?.Dispose();
                // The program is disposed before the folder is restored, so it shuts down in the
                // folder it ran from.
                Directory.SetCurrentDirectory(previousFolder);
            }
        }
    }
}
