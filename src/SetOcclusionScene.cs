/*
 * Picks a scenario name according to the simulator mode, loads that scenario's occlusion scene
 * from bundles, reports the scene name to the network service and finishes the state. Simulation
 * mode reads the SCENARIO exercise parameter, and replay mode uses the replay session or, if there
 * is none, the replay file header. Instructor mode requests the name from a remote over UDP and
 * applies the reply in OnUpdate. Finish waits for the bundle load callback, or runs at once when
 * no occlusion scene is found.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Replay;
using TellaDor.SimulatorModes;
using Zenject;

[ActionCategory("JALTALOR Configuration")]
public class SetOcclusionScene : FsmStateAction
{
    [Inject]
    private INetworkService netService;
    [Inject]
    private IBundleService bundleService;
    [Inject]
    private IContextService contextService;
    [Inject]
    private ISimulatorModes mode;
    [Inject]
    private ReplayFileManager replayFileManager;

    public FsmString simulationSceneName;

    private string sceneFromNet = string.Empty;

    public override void OnEnter()
    {
        base.OnEnter();

        string scenary = string.Empty;
        if (mode.IsSimulationMode())
        {
            contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scenary);
            SetScene(scenary);
        }

        if (mode.IsInstructorMode())
        {
            waitForNet = true;
            sceneFromNet = string.Empty;
            // The handler only stores the reply; OnUpdate loads the scene once sceneFromNet is
            // non-empty.
            netService.OnUdpMessageReceived += OnUdpReceived;
            netService.SendUdpMessage("SCENARIO", contextService.GetVariableValue<string>("Remote_IP"));
        }

        if (mode.IsReplayMode())
        {
            SessionInfo info = new SessionInfo();

            if (ObjectUtil.IsNull(replayFileManager.Session))
            {
                replayFileManager.ReadHeaderAndClose(contextService.GetVariableValue<string>("ReplayFilePath"), out info);

            }
            else
            {
                info = replayFileManager.Session;
            }

            SetScene(info.Scenery);
        }
    }

    bool waitForNet = false;

    public override void OnUpdate()
    {
        if (!waitForNet)
            return;

        if (string.IsNullOrEmpty(sceneFromNet))
            return;

        waitForNet = false;
        SetScene(sceneFromNet);
        sceneFromNet = string.Empty;        
    }

    private void OnUdpReceived(string msg, string ip)
    {
        // Unsubscribing on the first message means only one reply is used, whatever its text.
        netService.OnUdpMessageReceived -= OnUdpReceived;
        sceneFromNet = msg;
    }

    /// <summary>
    /// This field is static, so the next SetScene from any instance first unloads the occlusion
    /// scene loaded previously.
    /// </summary>
    static string lastOclusionScene = string.Empty;
    private void SetScene(string sceneName)
    {
        if (!string.IsNullOrEmpty(lastOclusionScene))
        {
            bundleService.UnloadSceneBundle(lastOclusionScene);
        }
        string[] scenes = bundleService.GetLocalizatedScenes(sceneName, LoadFromSource.Bundle);
        foreach (string scene in scenes)
        {
            // The match is case-insensitive; the first scene whose path contains _oc is loaded and
            // the rest are ignored.
            if (scene.ToLowerInvariant().Contains("_oc"))
            {
                // For example, Scenes/City_oc.unity becomes City_oc: .unity is dropped, then
                // everything up to and including the last slash is removed.
                lastOclusionScene = scene.Replace(".unity", "").Remove(0, scene.LastIndexOf("/") + 1);
                bundleService.LoadSceneBundle(scene, OnSceneLoaded);
                return;
            }
        }

        lastOclusionScene = "SimulationScene";
        OnSceneLoaded();
    }

    private void OnSceneLoaded()
    {
        netService.SetSimulationScene(lastOclusionScene);

        if (mode.IsReplayMode())
        {
            simulationSceneName.Value = lastOclusionScene;
        }
        
        Finish();
    }
}
