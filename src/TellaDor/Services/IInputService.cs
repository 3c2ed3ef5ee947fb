using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{


    /// <summary>
    /// Interface asociated with the input service
    /// </summary>
    public interface IInputService : IGlobalService, IInitializable
    {
		/// <summary>
		/// Get the collection of actions axis
		/// </summary>
		/// <returns></returns>
        int[] GetActionAxis();

		/// <summary>
		/// Get the collection of actions buttons
		/// </summary>
		/// <returns></returns>
        int[] GetActionButtons();
		
        /// <summary>
        /// Gets a value indicating whether any button is pressed.
        /// </summary>
        /// <value><c>true</c> if any button; otherwise, <c>false</c>.</value>
        bool GetAnyButton();
        
        /// <summary>
        /// Returns true while the button is held down.
        /// </summary>
        /// <param name="actionButton"></param>
        /// <returns></returns>
        bool GetButton(int actionButton);

        /// <summary>
        /// Returns true during the frame the user releases the button.
        /// </summary>
        /// <param name="actionButton"></param>
        /// <returns></returns>		
        bool GetButtonUp(int actionButton);

		/// <summary>
		/// Returns true during the frame the user pressed the given button.
		/// </summary>
		/// <param name="actionButton"></param>
		/// <returns></returns>
		bool GetButtonDown(int actionButton);

        /// <summary>
        /// The amount of time this button has been pressed.
        /// </summary>
        /// <param name="actionButton"></param>
        /// <returns></returns>
		float GetButtonTimePressed( int actionButton);

        /// <summary>
        /// Unlike the other timed press checks, this one takes both a time and a maxTime.
        /// </summary>
        bool GetButtonTimedPressUp( int actionId, float time, float maxTime);

        /// <summary>
        /// Takes only a pressed duration. actionId is the int that GetActionId returns.
        /// </summary>
        bool GetButtonTimedPressDown( int actionId, float pressedTime);

        /// <summary>
        /// Same actionId and pressedTime arguments as GetButtonTimedPressDown.
        /// </summary>
        bool GetButtonTimedPress(int actionId, float pressedTime);

        /// <summary>
        /// The value of the virtual axis identified by axisName.
        /// </summary>
        /// <param name="actionAxisName"></param>
        /// <returns></returns>
		float GetAxis(int actionAxis);
        
		/// <summary>
		/// Subscribes the axis.
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <param name="action">Action.</param>
		void SubscribeAxis( Action<InputEventData>callback, int action );

		/// <summary>
		/// Subscribes the button pressed.
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <param name="action">Action.</param>
		void SubscribeButtonPressed( Action<InputEventData>callback, int action );

		/// <summary>
		/// Subscribes the button released.
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <param name="action">Action.</param>
		void SubscribeButtonReleased( Action<InputEventData>callback, int action );

		/// <summary>
		/// Unsubscribes the axis.
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <param name="action">Action.</param>
		void UnsubscribeAxis( Action<InputEventData>callback, int action );

		/// <summary>
		/// Unsubscribes the button pressed.
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <param name="action">Action.</param>
		void UnsubscribeButtonPressed( Action<InputEventData>callback, int action );

		/// <summary>
		/// Unsubscribes the button released.
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <param name="action">Action.</param>
		void UnsubscribeButtonReleased( Action<InputEventData>callback, int action );

        /// <summary>
        /// Gets the action identifier.
        /// </summary>
        /// <returns>The action identifier.</returns>
        /// <param name="actionName">Action name.</param>
        int GetActionId(string actionName);
    }
}
