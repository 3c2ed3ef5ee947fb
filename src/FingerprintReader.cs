/*
 * Unity singleton that runs the external NitgenProgram.exe and turns its exit into static events.
 * IsWorking launches the program with reader.ok as its only file name; ReadFingerprint launches it
 * with three output file names. The Exited handler runs off the main thread and only sets a flag.
 * On the next frame, Update uses the reading flag to choose the follow-up: check and delete the
 * token file, or read and delete the three fingerprint files into the static properties. Every
 * path ends by invoking one of the two events with true or false.
 */
using UnityEngine;
using System;

public class FingerprintReader : MonoBehaviour
{
    /// <summary>
    /// false -> Reader not working; true -> Reader working.
    /// </summary>
    public static event Action<bool> IsWorkingAnswerReceived;

    /// <summary>
    /// true -> Fingerprint read successfully; false -> couldn't read fingerprint.
    /// </summary>
    public static event Action<bool> ReadFingerprintDone;

    /// <summary>
    /// Set by GetFingerprintFiles from fingerText.txt; the next two properties come from
    /// fingerImage.txt and fingerWSQ.txt.
    /// </summary>
    public static string SocratesFingerprint { get; private set; }
    public static string ProSimuladorFingerprint { get; private set; }
    public static string WSQFingerprint { get; private set; }

    private const string missingMsg = "FingerprintReader missing.";
    private static FingerprintReader instance = null;

    /// <summary>
    /// Holds only the most recently launched process; each launch replaces the reference.
    /// </summary>
    private System.Diagnostics.Process NitgenProcess = null;

    /// <summary>
    /// Chooses what Update does after the process exits: true reads the fingerprint files, false
    /// checks the token file.
    /// </summary>
    private bool reading = false;
    /// <summary>
    /// Set by the Exited event and cleared by Update, which moves the file work and event calls
    /// onto Unity's main thread.
    /// </summary>
    private bool processExited = false;

    public static void IsWorking()
    {
        if (instance)
        {
            instance.InstanceIsWorking();
        }
        else
        {
            // With no live instance, the answer is false at once, on the caller's thread.
            IsWorkingAnswerReceived.Invoke(false);
        }
    }

    public static void ReadFingerprint()
    {
        if (instance)
        {
            instance.InstanceReadFingerprint();
        }
        else
        {
            ReadFingerprintDone.Invoke(false);
        }
    }

    public static void CancelRead()
    {
        // Detaches only the exit handler, so the program keeps running and its exit triggers no
        // event.
        if (instance && instance.NitgenProcess != null)
        {
            instance.NitgenProcess.Exited -= instance.OnProcessExit;
        }
    }

    private void Awake()
    {
        if (!instance)
        {
            instance = this;
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A duplicate loses its whole GameObject, not just this component.
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    private void Update()
    {
        if (processExited)
        {
            // Cleared before handling so that each exit is processed once.
            processExited = false;
            if (reading)
            {
                reading = false;
                GetFingerprintFiles();
            }
            else
            {
                GetTokenFile();
            }
        }
    }

    private void InstanceIsWorking()
    {
        try
        {
            // Makes Update treat the next exit as a working check.
            reading = false;
            LaunchProcess();
        }
        catch (Exception)
        {
            IsWorkingAnswerReceived.Invoke(false);
        }
    }

    private void InstanceReadFingerprint()
    {
        try
        {
            reading = true;
            // GetFingerprintFiles later reads these same three names from Data/Fingerprint.
            LaunchProcess("fingerText.txt", "fingerImage.txt", "fingerWSQ.txt");
        }
        catch (Exception)
        {
            ReadFingerprintDone.Invoke(false);
        }
    }

    private void LaunchProcess()
    {
        LaunchProcess("reader.ok", string.Empty, string.Empty);
    }

    private void LaunchProcess(string textFile, string imageFile, string wsqFile)
    {
        NitgenProcess = new System.Diagnostics.Process();

        string applicationPath = FileNames.GetApplicationPath() + "Data/Fingerprint/";
        NitgenProcess.StartInfo.WorkingDirectory = applicationPath;
        NitgenProcess.StartInfo.FileName = applicationPath + "NitgenProgram.exe";
        // Names are joined with spaces, so the working check passes "reader.ok" followed by two
        // trailing spaces.
        NitgenProcess.StartInfo.Arguments = textFile + " " + imageFile + " " + wsqFile;
        NitgenProcess.StartInfo.UseShellExecute = false;
        NitgenProcess.StartInfo.CreateNoWindow = true;
        // Exited is raised only with EnableRaisingEvents on, and the handler is attached before
        // Start so that a program that exits at once still triggers it.
        NitgenProcess.EnableRaisingEvents = true;
        NitgenProcess.Exited += OnProcessExit;
        NitgenProcess.Start();
    }

    private void OnProcessExit(object sender, EventArgs e)
    {
        processExited = true;
    }

    private void GetTokenFile()
    {
        try
        {
            // Exists is read before Delete, so the answer is whether the program left the token;
            // Delete does not throw for a missing file.
            bool res = System.IO.File.Exists(FileNames.GetApplicationPath() + "Data/Fingerprint/reader.ok");
            System.IO.File.Delete(FileNames.GetApplicationPath() + "Data/Fingerprint/reader.ok");
            IsWorkingAnswerReceived.Invoke(res);
        }
        catch(Exception)
        {
            IsWorkingAnswerReceived.Invoke(false);
        }
    }

    private void GetFingerprintFiles()
    {
        try
        {
            string applicationPath = FileNames.GetApplicationPath() + "Data/Fingerprint/";
            // A missing file makes ReadAllText throw and the event report false. Properties
            // assigned before the failure keep their new values, and no file is deleted.
            SocratesFingerprint = System.IO.File.ReadAllText(applicationPath + "fingerText.txt");
            ProSimuladorFingerprint = System.IO.File.ReadAllText(applicationPath + "fingerImage.txt");
            WSQFingerprint = System.IO.File.ReadAllText(applicationPath + "fingerWSQ.txt");
            System.IO.File.Delete(applicationPath + "fingerText.txt");
            System.IO.File.Delete(applicationPath + "fingerImage.txt");
            System.IO.File.Delete(applicationPath + "fingerWSQ.txt");
            ReadFingerprintDone.Invoke(true);
        }
        catch (Exception)
        {
            ReadFingerprintDone.Invoke(false);
        }
    }
}
