using TellaDor.Services;
using System;
using Zenject;

///<summary>
///<para>This proxy set the basic system initialization post control manager and orchestrator initialization.
///Further developments set the initialization code for each device system because each one works in its own way</para>
///<para> Bellow there are a set of new assets available to use in all device inputs system.
///The class MapSystemInput describe how to use each</para>
///1. IInputMapService
///<para>The connection between computer input fisical device and logic inputs of a system</para>
///2. IGUIService
///<para>Allow notify of a change throw a window message</para>
///</summary>

public abstract class BasicPIInputProxy : ITickable, IInitializable {
	[Inject]
	private IInputService inputService;
	public void Initialize () {

		Init();
	}
	/// <summary>
	/// Explicit ITickable implementation. The subclass Tick runs only on frames where IsReady
	/// returns true, so subclasses can read their services there without checking readiness again.
	/// </summary>
	void ITickable.Tick () {
		if (IsReady ()) {
			Tick ();
		}
	}

	protected abstract void Init();
	protected abstract bool IsReady ();
	protected abstract void Tick ();

	/// <summary>
	/// Invokes actionToDo only when inputService reports a button down for actionId. Otherwise
	/// nothing happens.
	/// </summary>
	protected void CheckInputAndDo (int actionId, Action actionToDo) {
		if (inputService.GetButtonDown (actionId)) {
			actionToDo.Invoke ();
		}
	}
}
