/*
 * Service version of the fingerprint reader, ticked by Zenject, that reports through instance
 * events. It runs NitgenProgram.exe from the Fingerprint folder under the application data path.
 * CheckIsWorking launches the program with the reader.ok token name, and ReadFingerPrint launches
 * it with three output names. The process Exited handler runs off the main thread and only sets a
 * flag. Tick then either checks and deletes the token file, or reads the three fingerprint files
 * into the properties and deletes them. GlobalInitialization marks the service ready at once and
 * raises OnServiceReady.
 */
using System;
using UnityEngine;
using TellaDor.Services;
using Zenject;

/// <summary>
/// Fingerprint service for Nitgen
/// </summary>
public class NitgenFingerprintService : IFingerprintService, ITickable
{
    /// <see cref="IFingerprintService"/>
    public event Action<bool> IsWorkingAnswerReceived;

    /// <see cref="IFingerprintService"/>
    public event Action<bool> ReadFingerprintDone;

    /// <summary>
    /// Socrates fingerprint data
    /// </summary>
    public string SocratesFingerprint { get; private set; }

    /// <summary>
    /// ProSimulador fingerprint data
    /// </summary>
    public string ProSimuladorFingerprint { get; private set; }

    /// <summary>
    /// WSQ fingerprint data
    /// </summary>
    public string WSQFingerprint { get; private set; }

    /// <see cref="IGlobalService"/>
    public string ServiceName { get { return "NitgenFingerprintService"; } }

    /// <see cref="IGlobalService"/>
    public bool IsServiceReady { get; private set; }

    /// <see cref="IGlobalService.OnServiceReady"/>
    public event ServiceReady OnServiceReady;

    /// <see cref="IGlobalService.OnServiceFailed"/>
    public event ServiceInitializationFailed OnServiceFailed;

    /// <see cref="IService.GlobalInitialization"/>
    public void GlobalInitialization()
    {
        // No setup is needed, so the service is marked ready before subscribers are told.
        IsServiceReady = true;
        if (OnServiceReady != null)
            OnServiceReady(this);
    }

    private const string MISSING_MSG = "FingerprintReader missing.";

    /// <summary>
    /// Replaced on each launch, so only the latest process is referenced.
    /// </summary>
    private System.Diagnostics.Process _nitgenProcess = null;

    /// <summary>
    /// Tells Tick which follow-up to run after the next process exit.
    /// </summary>
    private bool _reading = false;
    /// <summary>
    /// Written by the Exited handler and read and cleared by Tick, so file handling and event
    /// raising happen inside Tick rather than on the process's thread.
    /// </summary>
    private bool _processExited = false;

    /// <see cref="IFingerprintService.CancelRead"/>
    public void CancelRead()
    {
    }

    /// <see cref="IFingerprintService.CheckIsWorking"/>
    public void CheckIsWorking()
    {
        try
        {
            _reading = false;
            LaunchProcess();
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());

            // The null check skips the call when nothing is subscribed.
            if (IsWorkingAnswerReceived != null)
            {
                IsWorkingAnswerReceived(false);
            }
        }
    }

    /// <see cref="IFingerprintService.ReadFingerPrint"/>
    public void ReadFingerPrint()
    {
        try
        {
            _reading = true;
            LaunchProcess("fingerText.txt", "fingerImage.txt", "fingerWSQ.txt");
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            ReadFingerprintDone(false);
        }
    }

    /// <see cref="ITickable.Tick"/>
    public void Tick()
    {
        // Most ticks stop here; work happens only on the first tick after an exit.
        if (!_processExited)
        {
            return;
        }

        // Cleared first so that each exit is handled once.
        _processExited = false;
        if (_reading)
        {
            // Reset so that a later exit is treated as a working check unless ReadFingerPrint runs
            // again.
            _reading = false;
            GetFingerprintFiles();
        }
        else
        {
            GetTokenFile();
        }
    }


    private void InstanceIsWorking()
    {
        try
        {
            _reading = false;
            LaunchProcess();
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());

            IsWorkingAnswerReceived(false);
        }
    }

    private void InstanceReadFingerprint()
    {
        try
        {
            _reading = true;
            LaunchProcess("fingerText.txt", "fingerImage.txt", "fingerWSQ.txt");
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            ReadFingerprintDone(false);
        }
    }

    private void LaunchProcess()
    {
        LaunchProcess("reader.ok", string.Empty, string.Empty);
    }

    private void LaunchProcess(string textFile, string imageFile, string wsqFile)
    {
        _nitgenProcess = new System.Diagnostics.Process();

        // Built as the data path plus /Fingerprint/; for example, a data path of C:/App/Data gives
        // C:/App/Data/Fingerprint/NitgenProgram.exe.
        string applicationPath = FileNamesPaths.GetApplicationDataPath() + "/Fingerprint/";

        _nitgenProcess.StartInfo.WorkingDirectory = applicationPath;
        _nitgenProcess.StartInfo.FileName = applicationPath + "NitgenProgram.exe";
        // For the working check this yields "reader.ok" followed by only trailing spaces, so the
        // program receives one real name.
        _nitgenProcess.StartInfo.Arguments = textFile + " " + imageFile + " " + wsqFile;
        _nitgenProcess.StartInfo.UseShellExecute = false;
        _nitgenProcess.StartInfo.CreateNoWindow = true;
        _nitgenProcess.EnableRaisingEvents = true;
        // With EnableRaisingEvents on and the handler attached before Start, even a program that
        // exits immediately raises Exited.
        _nitgenProcess.Exited += OnProcessExit;
        _nitgenProcess.Start();
    }

    private void OnProcessExit(object sender, EventArgs e)
    {
        _processExited = true;
    }

    private void GetTokenFile()
    {
        try
        {
            // The answer is whether the token exists after the exit; Delete does not throw when it
            // is missing, so a missing token reports false.
            bool hasFinished = System.IO.File.Exists(FileNamesPaths.GetApplicationDataPath() + "/Fingerprint/reader.ok");
            System.IO.File.Delete(FileNamesPaths.GetApplicationDataPath() + "/Fingerprint/reader.ok");
            if (IsWorkingAnswerReceived != null)
            {
                IsWorkingAnswerReceived(hasFinished);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());

            if (IsWorkingAnswerReceived != null)
            {
                IsWorkingAnswerReceived(false);
            }
        }
    }

    private void GetFingerprintFiles()
    {
        try
        {
            string applicationPath = FileNamesPaths.GetApplicationDataPath() + "/Fingerprint/";
            // All three files are read before any is deleted. A missing file therefore reports
            // false, leaves the files in place, and may leave earlier properties already updated.
            SocratesFingerprint = System.IO.File.ReadAllText(applicationPath + "fingerText.txt");
            ProSimuladorFingerprint = System.IO.File.ReadAllText(applicationPath + "fingerImage.txt");
            WSQFingerprint = System.IO.File.ReadAllText(applicationPath + "fingerWSQ.txt");
            System.IO.File.Delete(applicationPath + "fingerText.txt");
            System.IO.File.Delete(applicationPath + "fingerImage.txt");
            System.IO.File.Delete(applicationPath + "fingerWSQ.txt");

            if (ReadFingerprintDone != null)
            {
                ReadFingerprintDone(true);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());

            if (ReadFingerprintDone != null)
            {
                ReadFingerprintDone(false);
            }
        }
    }
}
