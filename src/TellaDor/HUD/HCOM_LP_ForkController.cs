/*
 * Shows the forklift's vehicle image and its tilt, lift, side-shift and forward-shift lamps from
 * data-bus values. Each lamp lights only when its bus value is true, the engine runs and the
 * forced ignition state is off, so the two-second key-start animation hides them instead of
 * lighting them. The vehicle image is chosen by matching the vehicle info's MenuKey against a
 * dictionary built in InitDict. SetInitialValues must load the default vehicle info before the
 * first redraw reads it.
 */
using System.Collections.Generic;
using DataBus;
using TellaDor.Services;
using UnityEngine.UI;
using VehicleDatabase;

namespace TellaDor.HUD
{
	public class HCOM_LP_ForkController : GenericPanelHandler
	{
		private bool _isEngineRunning;
		/// <summary>
		/// MenuKey of the last UserVehicleHelper received on VehicleStaticInfo.
		/// </summary>
		private string _currentVehicle;
		private bool _isIgnitionKey;
		private int _keyState;
        /// <summary>
        /// Maps a menu key to its vehicle image; only images assigned on the descriptor are added.
        /// </summary>
        private Dictionary<string, Image> userVehicles;
        /// <summary>
        /// Vehicle 0 from vehicledb, passed to GetValue for VehicleStaticInfo on every redraw.
        /// </summary>
        private UserVehicleHelper userVehicleStaticInfo;
		protected HDES_LP_ForkController _descForkController;

        /// <summary>
        /// Reads _descForkController, so it needs InitializeComponent's assignment first. Null
        /// images are left out, and SetVehicleGraphic therefore never touches them.
        /// </summary>
        protected override void InitDict()
        {
            base.InitDict();
            userVehicles = new Dictionary<string, Image>();
            
            if (ObjectUtil.IsNotNull(_descForkController.Toyota8FGVehicle))
            {
                userVehicles.Add("TOYOTA_8FG", _descForkController.Toyota8FGVehicle);
            }
            
            if (ObjectUtil.IsNotNull(_descForkController.StillFMX20Vehicle))
            {
                userVehicles.Add("STILL_FMX_20", _descForkController.StillFMX20Vehicle);
            }
        }
        
        /// <summary>
        /// The descriptor is assigned before the base call because the overrides, InitDict
        /// included, read it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descForkController = GetComponent<HDES_LP_ForkController>();
			base.InitializeComponent(screen, descriptor);
		}

		protected override void SubscribeToBus()
		{
			base.SubscribeToBus();
			databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
			databus.SubscribeOnChangeValue(DataBusKey.VehicleStaticInfo, SetVehicleGraphic);
			databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
			databus.SubscribeOnChangeValue(DataBusKey.SideShift, SetSideShift);
			databus.SubscribeOnChangeValue(DataBusKey.ForwardShift, SetForwardShift);
			databus.SubscribeOnChangeValue(DataBusKey.Lift, SetLift);
			databus.SubscribeOnChangeValue(DataBusKey.Tilt, SetTilt);
		}

		private void SetTilt(DataBusObject dataBusObject)
		{
			// Unboxes a bool. For example, Tilt true with the engine on but _isIgnitionKey true
			// keeps the lamp hidden.
			SetActive(_descForkController.TiltInput, (bool)dataBusObject.Value && _isEngineRunning && !_isIgnitionKey);
		}

		private void SetLift(DataBusObject dataBusObject)
        {
			SetActive(_descForkController.LiftInput, (bool)dataBusObject.Value && _isEngineRunning && !_isIgnitionKey);
		}

		private void SetSideShift(DataBusObject dataBusObject)
		{
			SetActive(_descForkController.SideShifter, (bool) dataBusObject.Value && _isEngineRunning && !_isIgnitionKey);
		}

		private void SetForwardShift(DataBusObject dataBusObject)
		{
			SetActive(_descForkController.ForwardShifter, (bool) dataBusObject.Value && _isEngineRunning && !_isIgnitionKey);
		}

		protected override void UnsubscribeToBus()
		{
			base.UnsubscribeToBus();
			databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
			databus.UnsubscribeOnChangeValue(DataBusKey.VehicleStaticInfo, SetVehicleGraphic);
			databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, IndicatorsAnimation);
			databus.UnsubscribeOnChangeValue(DataBusKey.SideShift, SetSideShift);
			databus.UnsubscribeOnChangeValue(DataBusKey.ForwardShift, SetForwardShift);
			databus.UnsubscribeOnChangeValue(DataBusKey.Lift, SetLift);
			databus.UnsubscribeOnChangeValue(DataBusKey.Tilt, SetTilt);
		}

		/// <summary>
		/// userVehicleStaticInfo is loaded before IsEngineRunning because both redraw paths pass it
		/// to GetValue.
		/// </summary>
		protected override void SetInitialValues()
		{
			base.SetInitialValues();
			userVehicleStaticInfo = vehicledb.GetById(0);
			IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));

			ForceDisplayIndicators(false);
		}

		/// <summary>
		/// Same key handling as the basic-parameters panel: 0 with the engine off starts the
		/// animation, and -1 forces everything off.
		/// </summary>
		private void IndicatorsAnimation(DataBusObject dataBusObject)
        {
            _keyState =(int)dataBusObject.Value;
            if (_keyState == 0 && !_isEngineRunning)
            {
                coroutineService.StartCoroutine(this, InitialAnimation(2.0f));
            }
            else if (_keyState == -1)
            {
                ForceDisplayIndicators(false);
            }
        }

        /// <summary>
        /// ForceDisplayIndicators(true) sets _isIgnitionKey, which hides the image and every lamp
        /// during the wait. DisplayIndicators then clears it and redraws from current values.
        /// </summary>
        private IEnumerator<float> InitialAnimation(float seconds)
        {
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(seconds);
            DisplayIndicators(false);
        }

		/// <summary>
		/// Only an engine stop with the key at -1 takes the forced-off path; everything else
		/// redraws current values.
		/// </summary>
		private void IsEngineRunning(DataBusObject dataBusObject)
		{
			_isEngineRunning = (bool) dataBusObject.Value;
			
			if (_keyState == -1 && _isEngineRunning == false)
			{
				ForceDisplayIndicators(false);
			}
			else
			{
				DisplayIndicators(false);
			}

		}

		/// <summary>
		/// Clears _isIgnitionKey first, so the lamp and image checks below depend only on the bus
		/// values and the engine.
		/// </summary>
		private void DisplayIndicators(bool state)
		{
			_isIgnitionKey = false;
			SetVehicleGraphic(new DataBusObject(DataBusKey.VehicleStaticInfo, GetValue(DataBusKey.VehicleStaticInfo, userVehicleStaticInfo)));
			SetSideShift(new DataBusObject(DataBusKey.SideShift, GetValue(DataBusKey.SideShift, false)));
			SetForwardShift(new DataBusObject(DataBusKey.ForwardShift, GetValue(DataBusKey.ForwardShift, false)));
			SetTilt(new DataBusObject(DataBusKey.Tilt, GetValue(DataBusKey.Tilt, false)));
			SetLift(new DataBusObject(DataBusKey.Lift, GetValue(DataBusKey.Lift, false)));
		}

		/// <summary>
		/// Here state only goes to GetValue as its second argument. Because _isIgnitionKey equals
		/// state, true still turns every lamp and the image off.
		/// </summary>
		private void ForceDisplayIndicators(bool state)
		{
			_isIgnitionKey = state;

			SetVehicleGraphic(new DataBusObject(DataBusKey.VehicleStaticInfo, GetValue(DataBusKey.VehicleStaticInfo, userVehicleStaticInfo)));
			SetSideShift(new DataBusObject(DataBusKey.SideShift, GetValue(DataBusKey.SideShift, state)));
			SetForwardShift(new DataBusObject(DataBusKey.ForwardShift, GetValue(DataBusKey.ForwardShift, state)));
			SetTilt(new DataBusObject(DataBusKey.Tilt, GetValue(DataBusKey.Tilt, state)));
			SetLift(new DataBusObject(DataBusKey.Lift, GetValue(DataBusKey.Lift, state)));
		}

		/// <summary>
		/// Values that are not a UserVehicleHelper, null included, are ignored. A MenuKey with no
		/// entry in userVehicles hides every image.
		/// </summary>
		private void SetVehicleGraphic(DataBusObject dataBusObject)
		{
      if (dataBusObject.Value is UserVehicleHelper)
      {
        var info = dataBusObject.Value as UserVehicleHelper;
        _currentVehicle = info.MenuKey;
        foreach (var vehiclePrefab in userVehicles.Keys)
        {
          // Every non-matching image is hidden. The match is shown only while the engine runs
          // outside the forced ignition state.
          if (_currentVehicle == vehiclePrefab)
                    {
                        if (_isEngineRunning && !_isIgnitionKey)
                        {
                            SetActive(userVehicles[_currentVehicle], true);
                        }
                        else
                        {
                            SetActive(userVehicles[_currentVehicle],false);
                        }
                    }
                    else 
                    {
                        SetActive(userVehicles[vehiclePrefab], false);
                    }
                }
            }
        }
	}
}
