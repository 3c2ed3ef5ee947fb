using System.Linq;
using Rewired;
using TellaDor.Services;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    // The input service: the Rewired device read through the program's IInputService (its filter chain) and the ignition key mapper.
    public class InputTests
    {
        [Fact]
        public void DeviceValuesAreReadThroughTheFilters()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    var input = program.Resolve<IInputService>();
                    Device.SetAxis(RewiredActions.Vehicle_Throttle, 0.5f);
                    Device.SetButton(RewiredActions.Vehicle_Horn, true);
                    // One frame, so the service reads the values set on the device.
                    UnityHost.Frame();

                    // 0.5 comes through the filter chain unchanged.
                    Assert.Equal(0.5f, input.GetAxis(RewiredActions.Vehicle_Throttle));
                    Assert.True(input.GetButton(RewiredActions.Vehicle_Horn));
                    // An action id can also be found by its name.
                    Assert.Equal(RewiredActions.Vehicle_Throttle, input.GetActionId("Throttle"));
                }
                finally
                {
                    // Rewired is reset even when an assertion fails, so the next test starts from
                    // a fresh input state.
                    ReInput.Reset();
                }
            }
        }

        [Fact]
        public void PushButtonsWorkAsTheBeltSwitchAndTheWiperDial()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    var input = program.Resolve<IInputService>();

                    // The belt is a push button that toggles: the first press fastens and the
                    // second unfastens.
                    Device.Press(RewiredActions.Vehicle_Belt);
                    Assert.True(input.GetButton(RewiredActions.Vehicle_Belt));
                    Device.Press(RewiredActions.Vehicle_Belt);
                    Assert.False(input.GetButton(RewiredActions.Vehicle_Belt));

                    Device.Press(RewiredActions.Vehicle_WiperSlow);
                    Assert.True(input.GetButton(RewiredActions.Vehicle_WiperSlow));
                    // The wiper dial keeps one position: fast replaces slow, and pressing fast
                    // again turns it off.
                    Device.Press(RewiredActions.Vehicle_WiperFast);
                    Assert.True(input.GetButton(RewiredActions.Vehicle_WiperFast));
                    Assert.False(input.GetButton(RewiredActions.Vehicle_WiperSlow));
                    Device.Press(RewiredActions.Vehicle_WiperFast);
                    Assert.False(input.GetButton(RewiredActions.Vehicle_WiperFast));
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        [Fact]
        public void IgnitionKeyTurnsToContactThenStartWhileHeldAndOffAtTheNextPress()
        {
            using (var program = new RunningProgram(true))
            {
                try
                {
                    var input = program.Resolve<IInputService>();

                    Device.SetButton(RewiredActions.Vehicle_Key, true);
                    // The held key gives contact (Key1) on the first frame and start (Key2) from
                    // the second.
                    UnityHost.Frame();
                    Assert.Equal((true, false), (input.GetButton(RewiredActions.Vehicle_Key1), input.GetButton(RewiredActions.Vehicle_Key2)));
                    UnityHost.Frame();
                    Assert.Equal((true, true), (input.GetButton(RewiredActions.Vehicle_Key1), input.GetButton(RewiredActions.Vehicle_Key2)));

                    // Released, the key falls back to contact, not off.
                    Device.SetButton(RewiredActions.Vehicle_Key, false);
                    UnityHost.Frame();
                    Assert.Equal((true, false), (input.GetButton(RewiredActions.Vehicle_Key1), input.GetButton(RewiredActions.Vehicle_Key2)));

                    // The next press turns it off, so both are false.
                    Device.Press(RewiredActions.Vehicle_Key);
                    Assert.Equal((false, false), (input.GetButton(RewiredActions.Vehicle_Key1), input.GetButton(RewiredActions.Vehicle_Key2)));
                }
                finally
                {
                    ReInput.Reset();
                }
            }
        }

        // The controls of the input player ("Default", Product_Input_PlayerName), set between frames.
        internal static class Device
        {
            private static int Player
            {
                // The player is looked up by name on every call, and First throws if no player is
                // named Default.
                get { return ReInput.players.AllPlayers.First(p => p.name == "Default").id; }
            }

            public static void SetAxis(int action, float value)
            {
                ReInput.Device.SetAxis(Player, action, value);
            }

            public static void SetButton(int action, bool pressed)
            {
                ReInput.Device.SetButton(Player, action, pressed);
            }

            // A press and release in frames of their own (after a frame, so that reads made before it do not hide it).
            public static void Press(int action)
            {
                UnityHost.Frame();
                SetButton(action, true);
                UnityHost.Frame();
                SetButton(action, false);
                UnityHost.Frame();
            }
        }
    }
}
