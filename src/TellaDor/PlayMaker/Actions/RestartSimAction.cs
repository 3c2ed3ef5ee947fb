/*
 * PlayMaker action that, on entering its state, passes the injected coroutine service to
 * AppQuit.RestartApp and then finishes.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	/// <summary>
	/// Restart the simulator application.
	/// </summary>
	[ActionCategory("Restart")]
	[Tooltip("Restart Simulation")]
	public class RestartSimAction : FsmStateAction
	{
        [Inject]
        private ICoroutineService coroutineService;

		public override void OnEnter()
		{
			base.OnEnter();

            AppQuit.RestartApp(coroutineService);

            Finish();
		}
	}
}
