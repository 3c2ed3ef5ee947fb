/*
 * Wraps the SystemCheckDLL authorization used at startup. The constructor creates the SystemCheck
 * object; if that fails, it logs and throws a JALTALORException with code 1. The launcher check
 * asks for model 10, while the simulator check uses the configured product ID. Any exception
 * there, for example from reading configuration.ProductModel, is wrapped with code 2. Check itself
 * turns an exception from Authorize into result 1, with the exception text as the message.
 */
using TellaDor.Configuration;
using TellaDor.Trace;
using TellaDor.Exceptions;
using SystemCheckDLL;

public class InitialChecker
{
    private SystemCheckDLL.SystemCheck systemCheck = null;
    private IConfiguration configuration = null;
    
    private readonly string logTag = typeof(InitialChecker).ToString();

    public InitialChecker(IConfiguration configuration)
    {
        this.configuration = configuration;
        try
        {
            systemCheck = new SystemCheckDLL.SystemCheck();
        }
        catch (System.Exception e)
        {
            string msg = "InitialChecker: systemCheck creation failed.";
            // The exception is logged before it is thrown, so it appears in the Unity log whether
            // or not the caller catches it.
            UnityEngine.Debug.LogException(new JALTALORException(TellaDor.SimException.ErrorComponent.Common, 1, msg + "\n" + e.ToString()));
            UnityEngine.Debug.LogError(msg);
            throw new JALTALORException(TellaDor.SimException.ErrorComponent.Common, 1, msg + "\n" + e.ToString());
        }
    }

    //returns result 0 if ok, 1 if error, and a message
    public authStruct CheckLauncherInstallation(int memorySize = -1) {
        return Check(10, memorySize);
    }

    public authStruct CheckSimulatorInstallation(int memorySize = -1)
    {
        try
        {
            // Check already converts Authorize failures into a result, so this catch mainly sees
            // failures while reading the configuration.
            return Check(configuration.ProductModel.ProductId, memorySize);
        }
        catch (System.Exception e)
        {
            string msg = "InitialChecker: systemCheck check installation failed.";
            UnityEngine.Debug.LogException(new JALTALORException(TellaDor.SimException.ErrorComponent.Common, 2, msg + "\n" + e.ToString()));
            UnityEngine.Debug.LogError(msg);
            throw new JALTALORException(TellaDor.SimException.ErrorComponent.Common, 2, msg + "\n" + e.ToString());
        }
    }

    private authStruct Check(int model, int memorySize = -1)
    {
        // For any future warning, check that a returned exception does not finish the simulator;
        // we have to WARN the user but it is not a critical issue.
        authStruct a = new authStruct { result = 0, message = "OK" }; //initialisation is to avoid crash when exception is thrown

        try
        {
            // Both branches pass the same values to Authorize, because -1 is forwarded either way;
            // they differ only in the log text.
            if (memorySize == -1)
            {
                UnityEngine.Debug.Log("InitialChecker.Check(model:" + model + ", memorySize:" + memorySize + ")>> Calling SystemCheck.Authorize(model:" + model + ")");
                a = systemCheck.Authorize(model, -1);
            }
            else
            {
                UnityEngine.Debug.Log("InitialChecker.Check(model:" + model + ", memorySize:" + memorySize + ")>> Calling SystemCheck.Authorize(model:" + model + ", memorySize:" + memorySize + ")"); ;
                a = systemCheck.Authorize(model, memorySize);
            }
        }
        catch (System.Exception e)
        {
            // Result 1 is the error value; the message joins e.ToString(), which already holds the
            // type, message and stack trace, with the message and stack trace again.
            a.result = 1;
            a.message = "SystemCheck Exception (" + e.ToString() + "):" + 
                e.Message + "(" + e.StackTrace + ")";
        }
        return a;
    }
}
