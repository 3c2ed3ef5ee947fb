using System.Collections.Generic;
using TellaDor.Host;
using TellaDor.Services;
using UnityEngine.U2D;
using Xunit;

namespace TellaDor.Tests
{
    // The GUI service's sprite atlases (SMKSpriteAtlasManager), which the HUD's screens ask for by name.
    public class SpriteAtlasTests
    {
        // Each request of a loaded atlas hands it to its caller (the same atlas, once per request); an atlas that no
        // bundle holds is reported by the bundle service and answered with nothing, its caller never called.
        [Fact]
        public void TheGuiServiceHandsTheAtlasesItLoadsAndNothingForAMissingOne()
        {
            using (var program = new RunningProgram(true))
            {
                // Atlases are asked for only once the product FSM has reached the login screen;
                // the test fails if that state isn't reached within the limit of 60.
                Assert.True(UnityEngine.UnityHost.RunUntil(() => program.ProductFsm.ActiveStateName == "LoginScreen", 60));
                var gui = program.Resolve<IGUIService>();
                var handed = new List<UnityEngine.Object>();
                var first = gui.GetSpriteAtlas(Hud.DashboardAtlas, handed.Add);
                var second = gui.GetSpriteAtlas(Hud.DashboardAtlas, handed.Add);
                // Two calls for two requests: the callback runs on every request of a loaded
                // atlas, not only on the first load.
                Assert.Equal(2, handed.Count);
                Assert.Same(first, second);
                Assert.Same(first, handed[1]);
                Assert.Equal("TP_RampTruck_icon", first.GetSprite("TP_RampTruck_icon").name);

                Assert.Null(gui.GetSpriteAtlas("HUD_Missing.spriteatlas", handed.Add));
                // Still two: the callback passed with the missing atlas was never called.
                Assert.Equal(2, handed.Count);
                Assert.Contains(program.Log, l => l.Contains("Asset [HUD_Missing.spriteatlas] not found"));
            }
        }
    }
}
