using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Host;
using UnityEngine;
using Xunit;
using Zenject;

namespace TellaDor.Tests
{
    // The program started as the host starts it (as StartTests does), its log recorded until disposed.
    internal sealed class RunningProgram : IDisposable
    {
        public readonly List<string> Log = new List<string>();

        public RunningProgram(bool behindLicenceChecks = false, string dataPath = null)
        {
            UnityHost.Reset();
            Application.logMessageReceived += Record;
            try
            {
                TellaDorHost.Start(dataPath ?? TellaDorHost.FindDataFolder(), behindLicenceChecks);
                Assert.True(UnityHost.RunUntil(() => Log.Any(l => l.Contains(": event StartSimulator")), 600));
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public T Resolve<T>()
        {
            return ProjectContext.Instance.Container.Resolve<T>();
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Record;
        }

        private void Record(string condition, string stackTrace, LogType type)
        {
            Log.Add(condition);
        }
    }
}
