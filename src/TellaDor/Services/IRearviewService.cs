using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    public interface IRearviewService: ISceneService
	{
		/// <summary>
		/// The left and right sides are switched and notified separately, each with a bool on/off
		/// state.
		/// </summary>
		event Action<bool> OnRightSwitched;
		event Action<bool> OnLeftSwitched;

        /// <summary>
        /// Once a new rearview has been instantiated, add it to the RearviewController so it gets
        /// rendered
        /// </summary>
        /// <param name="rearviewDescriptor"></param>
        void AddRearview(RearviewDescriptor rearviewDescriptor);
        RearviewConfiguration GetConfigurations();

        /// <summary>
        /// Turn left rearviews on or off
        /// </summary>
        /// <param name="on"></param>
		void SwitchLeftRearviews(bool on);

        /// <summary>
        /// Turn right rearviews on or off
        /// </summary>
        /// <param name="on"></param>
		void SwitchRightRearviews(bool on);

        List<Camera> GetRearviewCameras();
        void RandomizeMirrorsRegulation();
		bool CheckMirrorsRegulation();
	}
}
