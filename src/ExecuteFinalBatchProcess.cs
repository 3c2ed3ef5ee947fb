/*
 * Starts FinalBatch.bat from the application folder as a hidden process and logs the launch. Run
 * returns once the process has started and does not wait for the batch to finish. Any exception
 * thrown while starting it is logged, not rethrown.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;
using System.Diagnostics;

public class ExecuteFinalBatchProcess : MonoBehaviour {

    
    public static void Run()
    {
        try
        {
            Process.Start(new ProcessStartInfo()
            {
                WindowStyle = ProcessWindowStyle.Hidden,
                WorkingDirectory = FileNames.GetApplicationPath(),
                FileName = FileNames.GetApplicationPath() + "FinalBatch.bat",
                Arguments = "",
            });


            Debug.Log(">>Proceso final batch");
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            Debug.LogError("ExecuteFinalBatchProcess ERROR: Proceso finalBatch no ejecutado\n");
        }
    }

}
