/*
 * Contract for a logical camera that exposes its GameObject, its setting, its environment and
 * global camera arrays, its active behaviour and its perception controller. Callers swap
 * behaviours and pivots, toggle input and update flags, and change render mode, receiving the
 * camera back through the completion callback. Breathalyzer and tiredness levels can be set
 * directly or stepped with a bool.
 */
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using Perception;
using TellaDor;
using Zenject;
using UnityEngine;
using System;

namespace TellaDor.Services
{
public interface ILogicCamera {

    GameObject CameraGameObject { get; }
    LogicCameraSetting Setting { get; }
    
    Camera[] EnvironmentCameras { get; }
    Camera[] GlobalCameras { get; }
    
    ICameraBehaviourData CurrentBehaviour { get; }

    bool EnableFreeCameraInputEvents { get; set; }
    
    bool EnableBehaviourUpdates { get; set; }

    ICameraPerceptionController PerceptionController { get; }

    void ChangeBehaviour(ICameraBehaviourData behaviour);

    void ChangePivot(Pivot pivot, PIVOT_TYPE type);

    void ChangeRenderMode(LogicCameraSetting setting, Action<ILogicCamera> changeRenderModeCompleteAction);

    void EnableInstancedCameras(bool enable);
    void ApplyBreathalyerLevel(BreathalyzerLevel level);
    
    void ApplyTirednessLevel(TirednessLevel level);
    
    void ApplyNextBreathalyerLevel(bool nextLevel);
   
    void ApplyNextTirednessLevel(bool nextLevel);
}
}
