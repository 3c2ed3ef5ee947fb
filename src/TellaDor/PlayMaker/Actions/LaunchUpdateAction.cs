/*
 * On state entry, sets the UserAuthorization environment variable to True at user level, then
 * quits the application.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Update")]
    public class LaunchUpdateAction:FsmStateAction
    {
        public override void OnEnter()
        {
            try
            {
                // With EnvironmentVariableTarget.User, the value is written to the user's
                // persistent environment on Windows, so it outlives this process. A failure is
                // only logged, and quitting goes ahead.
                Environment.SetEnvironmentVariable("UserAuthorization", bool.TrueString, EnvironmentVariableTarget.User);
            }catch
            {
                Debug.Log("Error: Environment.SetEnvironmentVariable(UserAuthorization, bool.TrueString, EnvironmentVariableTarget.User);");
            }
           

            Application.Quit();

            Finish();
        }
    }
}
