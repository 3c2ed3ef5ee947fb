using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TellaDor.Host;
using TellaDor.Services.Replay;
using UnityEngine;
using Xunit;
using Zenject;

namespace TellaDor.Tests
{
    // Replay file metadata (ReplayFileManager): opens a compressed replay (.smkrz) and reads its version, header and exercise.
    public class ReplayFileTests
    {
        // The top of a replay as RecordService writes it (version, header, exercise), then compressed with lzma as it does.
        private static string WriteReplay(string folder, bool withHeader)
        {
            var plain = Path.Combine(folder, "replay_4711.smkr");
            // Strings are written length-prefixed in ASCII.
            using (var writer = new BinaryWriter(File.Create(plain), Encoding.ASCII))
            {
                writer.Write((int)ReplayVersion.v0);
                // Without a header there is no -3 and no session fields; the exercise follows the
                // version directly.
                if (withHeader)
                {
                    writer.Write(-3);
                    foreach (var value in new[] { "11/12/2026", "09:30", "Ana Ruiz", "City", "Truck" })
                    {
                        writer.Write(value);
                    }
                }
                // The exercise's string fields, of which the tests read the second as the id and
                // the third as the title.
                foreach (var value in new[] { "FreePractice", "ex-1", "Free practice", "Drive freely" })
                {
                    writer.Write(value);
                }
                // A short count of parameters (one here), then each parameter's name and value.
                writer.Write((short)1);
                writer.Write("SCENARIO");
                writer.Write("City");
                writer.Write(0.02f);
            }
            var compressed = plain + "z";
            // The assertion takes 1 as the encoder's success.
            Assert.Equal(1, lzma.LzmaUtilEncode(plain, compressed));
            // Only the compressed file stays in the folder, so the reader must decompress it.
            File.Delete(plain);
            return compressed;
        }

        // ReplayFileManager decompresses into the folder of the environment variable Temp (set on Windows).
        private static T WithTemp<T>(string temp, Func<T> read)
        {
            var previous = Environment.GetEnvironmentVariable("Temp");
            Environment.SetEnvironmentVariable("Temp", temp);
            try
            {
                return read();
            }
            finally
            {
                Environment.SetEnvironmentVariable("Temp", previous);
            }
        }

        private static ReplayFileManager StartAndResolve()
        {
            // The host is reset before the program starts, so ProjectContext belongs to this
            // test's program.
            UnityHost.Reset();
            TellaDorHost.Start(TellaDorHost.FindDataFolder());
            Assert.True(UnityHost.RunUntil(() => ProjectContext.HasInstance, 10));
            return ProjectContext.Instance.Container.Resolve<ReplayFileManager>();
        }

        [Fact]
        public void ACompressedReplayGivesItsVersionHeaderAndExercise()
        {
            var replays = StartAndResolve();
            var folder = Directory.CreateTempSubdirectory().FullName;
            var temp = Directory.CreateTempSubdirectory().FullName;
            var file = WriteReplay(folder, true);

            ReplayTopInformation top = default;
            Assert.True(WithTemp(temp, () => replays.ReadTopFileInformationAndClose(file, out top)));

            Assert.Equal(ReplayVersion.v0, top.version);
            Assert.Equal(new[] { "11/12/2026", "09:30", "Ana Ruiz", "City", "Truck" },
                new[] { top.header.Date, top.header.Hour, top.header.StudentName, top.header.Scenery, top.header.Vehicle });
            Assert.Equal("ex-1", top.exercise.exerciseConfiguration.Id);
            Assert.Equal("Free practice", top.exercise.exerciseConfiguration.Title);
            Assert.Equal("City", top.exercise.ExerciseParams["SCENARIO"]);
            // After reading, the manager holds no file open, the replay is left in place, and
            // nothing decompressed stays in Temp.
            Assert.False(replays.IsOpen);
            Assert.True(File.Exists(file));
            Assert.Empty(Directory.GetFiles(temp));
        }

        [Fact]
        public void AReplayWithoutHeaderReadsAnEmptySessionAndAFileThatIsNotLzmaIsRefused()
        {
            var replays = StartAndResolve();
            var folder = Directory.CreateTempSubdirectory().FullName;
            var temp = Directory.CreateTempSubdirectory().FullName;
            var headerless = WriteReplay(folder, false);
            var broken = Path.Combine(folder, "replay_4712.smkrz");
            File.WriteAllText(broken, "not a replay");
            var log = new List<string>();
            // Collects Unity's log messages. The handler is removed in the finally, so later logs
            // never reach this list.
            Application.LogCallback record = (condition, stackTrace, type) => log.Add(condition);
            Application.logMessageReceived += record;
            try
            {
                ReplayTopInformation top = default;
                Assert.True(WithTemp(temp, () => replays.ReadTopFileInformationAndClose(headerless, out top)));
                Assert.Equal(string.Empty, top.header.Scenery);
                Assert.Equal("ex-1", top.exercise.exerciseConfiguration.Id);

                // A file that is not lzma is refused, leaves nothing open, and logs error code 0.
                Assert.False(WithTemp(temp, () => replays.ReadHeaderAndClose(broken, out _)));
                Assert.False(replays.IsOpen);
                Assert.Contains("Cannot Open Replay File: " + broken + ". ErrorCode 0", log);
            }
            finally
            {
                Application.logMessageReceived -= record;
            }
        }
    }
}
