/*
 * Maps four buttons to wind directions relative to the vehicle (front, back, left, right) on the
 * physics environment service. The delegates are built in Init and polled in Tick, which the base
 * class runs only while that service is ready.
 */
using TellaDor.Services;
using System;
using Zenject;

public class LocalWindInput : BasicPIInputProxy {
    [Inject]
    private IPhysicEnvironmentService physicEnvironment;
    private Action backWindAction;
    private Action frontWindAction;
    private Action leftWindAction;
    private Action rightWindAction;

    /// <summary>
    /// Captures the service in one delegate per direction so that each fits the parameterless
    /// Action used by CheckInputAndDo.
    /// </summary>
    protected override void Init() {
        frontWindAction = delegate {
            physicEnvironment.SetWindDirection(PhysicEnvironmentService.WindDirection.FRONT);
        };

        backWindAction = delegate {
            physicEnvironment.SetWindDirection(PhysicEnvironmentService.WindDirection.BACK);
        };

        leftWindAction = delegate {
            physicEnvironment.SetWindDirection(PhysicEnvironmentService.WindDirection.LEFT);
        };

        rightWindAction = delegate {
            physicEnvironment.SetWindDirection(PhysicEnvironmentService.WindDirection.RIGHT);
        };
    }

    protected override bool IsReady() {
        return physicEnvironment.IsServiceReady;
    }

    /// <summary>
    /// Presses are checked in the order front, back, left, right, so when several are pressed in
    /// one frame the last one checked is the last call made.
    /// </summary>
    protected override void Tick() {
        CheckInputAndDo((int)LocalWindAction.frontWind, frontWindAction);
        CheckInputAndDo((int)LocalWindAction.backWind, backWindAction);
        CheckInputAndDo((int)LocalWindAction.leftWind, leftWindAction);
        CheckInputAndDo((int)LocalWindAction.rightWind, rightWindAction);
    }

}
