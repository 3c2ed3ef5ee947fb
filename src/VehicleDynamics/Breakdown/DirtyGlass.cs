/*
 * Covers the windshield interior in mud and clears it again on repair. Break muds the glass and,
 * if the wipers are already running, schedules a repair. Any wiper play, reported through the
 * wiper manager event subscribed in Inject, schedules the same delayed repair and tells other
 * clients with a repair-failure message carrying this breakdown's Id as an int.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace VehicleDynamics.Breakdown
{
	[System.Serializable]
	public class DirtyGlass : global::VehicleDynamics.Breakdown.Breakdown
	{
		private IWindshield windshield;
		private Renderer _renderer;
		private IVehicleWiperManager _vehicleWiperManager;
		private INetworkMessageService _netMessageService;
		private ICoroutineService _coroutineService;

		[Inject]
		protected void Inject(INetworkMessageService netMessageService, IVehicleWiperManager vehicleWiperManager,
			ICoroutineService coroutineService)
		{
			_vehicleWiperManager = vehicleWiperManager;
			_netMessageService = netMessageService;
			_coroutineService = coroutineService;
			_vehicleWiperManager.OnPlayWiper += OnPlayWiper;
		}
		
		public override Id Id => Id.DirtyGlass;
		public override string Locution => "Locution_1975";

		public override void Setup(IUserVehicle userVehicle)
		{
			base.Setup(userVehicle);

			windshield = userVehicle.GetComponentInVehicle<IWindshield>();
		}

		public override void Break()
		{
			BreakDirtyGlass();

			if (_vehicleWiperManager.GetWiperStatus() > 0)
				_coroutineService.StartCoroutine(this,
					DelayBreakDirtyGlass(_vehicleWiperManager.GetWiperStatus()));
		}

		private IEnumerator<float> DelayBreakDirtyGlass(int wiperStatus)
		{
			// Faster wipers clean sooner: the wait is five seconds minus the wiper status, so
			// status 1 waits 4 s and status 3 waits 2 s.
			yield return CoroutineUtils.WaitForSeconds(5f - wiperStatus);
			Repair();
		}

		private void BreakDirtyGlass()
		{
			windshield.SetInteriorGlassState(GLASS_STATE.MUD);
			base.Break();
		}

		public override void Repair()
		{
			// The guard makes repeated scheduled repairs harmless once the glass is already clean.
			if (IsBrokenDown)
			{
				windshield.SetInteriorGlassState(GLASS_STATE.CLEAN);
				base.Repair();
			}
		}

		private void OnPlayWiper(Animator obj)
		{
			_coroutineService.StartCoroutine(this, DelayBreakDirtyGlass(_vehicleWiperManager.GetWiperStatus()));
			_netMessageService.ServerSendMessageToOthers(NetMessageType.REPAIR_FAILURE, new TellaDor.Services.Network.Messages.IntNetMessage((int)Id));
		}
	}
}
