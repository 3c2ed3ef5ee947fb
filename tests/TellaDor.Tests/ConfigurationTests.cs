using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Host;
using TellaDor.Services.SceneryService;
using TellaDor.SimulatorModes;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    // The product configuration (Configuration) as the start reads it (GlobalInstaller): layered settings, PlayerPrefs
    // within a key's domain, the product model, and the settings that the program writes back into it.
    public class ConfigurationTests
    {
        // The host program started with a command-line setting, in a working folder that holds its data.
        [Fact]
        public void TheProgramsCommandLineComesBeforeEveryConfigurationFile()
        {
            // The host reads its data from the data folder under its working directory. A fresh
            // temporary folder keeps this run apart from other runs.
            var work = Directory.CreateTempSubdirectory().FullName;
            var data = Path.Combine(work, "data");
            Directory.Move(TempDataFolder.CopyOfData(), data);
            // SimFleetConfig.xml names ST, so the STX in the output can only come from the command
            // line.
            TempDataFolder.WriteParams(data, "products/SimFleetConfig.xml", "Configuration", "<Param key='Configuration_ProductModel' value='ST' />");
            TempDataFolder.WriteParams(data, "products/product_config_STX.xml", "product",
                "<Param key='Configuration_ProductRoot' value='ST' /><Param key='Product_Key' value='STX' />");
            // The dotnet CLI sets DOTNET_HOST_PATH when it runs the tests. Otherwise the dotnet on
            // the PATH is used.
            var dotnet = Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet";
            var start = new ProcessStartInfo(dotnet) { WorkingDirectory = work, RedirectStandardOutput = true };
            // ArgumentList passes each argument as it is, with no quoting.
            foreach (var argument in new[] { typeof(TellaDorHost).Assembly.Location, "--frames", "1", "-Configuration_ProductModel", "STX" })
            {
                start.ArgumentList.Add(argument);
            }

            using (var host = Process.Start(start))
            {
                // Standard output is read before the wait, so a full pipe cannot stall the host.
                var output = host.StandardOutput.ReadToEndAsync();
                // After 60 s the host and its children are killed. The check below then looks at
                // whatever it wrote up to that point.
                if (!host.WaitForExit(60000))
                {
                    host.Kill(true);
                }

                Assert.Contains("TellaDor host: product STX, mode Simulation", output.Result);
            }
        }

        // Behind the checks, the product STX (its root ST, its country MX) started from Application.xml: a key comes from
        // SimFleetConfig.xml, then the product's file merged over its root's and under its country's, then Application.xml;
        // a PlayerPrefs value counts only within the key's domain (outside it, the domain's first value; a key without
        // domain keeps its own); a key that no layer holds is an error.
        [Fact]
        public void BehindTheChecksAKeyComesFromTheFirstLayerThatHoldsItWithinItsDomain()
        {
            var data = TempDataFolder.CopyOfData("STX");
            TempDataFolder.AddParams(data, "Application.xml",
                "<Param key='Layer_A' value='application' /><Param key='Layer_B' value='application' /><Param key='Layer_C' value='application' />" +
                "<Param key='Layer_D' value='application' /><Param key='Layer_E' value='application' />" +
                "<Param key='Pref_InDomain' value='low'><value>low</value><value>high</value></Param>" +
                "<Param key='Pref_OutOfDomain' value='high'><value>low</value><value>high</value></Param>" +
                "<Param key='Pref_NoDomain' value='1' />");
            TempDataFolder.AddParams(data, "products/product_config_ST.xml", "<Param key='Layer_B' value='root' /><Param key='Layer_C' value='root' />");
            TempDataFolder.WriteParams(data, "products/product_config_STX.xml", "product",
                "<Param key='Configuration_ProductRoot' value='ST' /><Param key='Product_Key' value='STX' />" +
                "<Param key='Layer_A' value='product' /><Param key='Layer_B' value='product' /><Param key='Layer_E' value='product' />");
            TempDataFolder.WriteParams(data, "products/byproductsByCountry/product_config_STX_MX.xml", "product", "<Param key='Layer_E' value='country' />");
            TempDataFolder.WriteParams(data, "products/SimFleetConfig.xml", "Configuration", "<Param key='Layer_A' value='simfleet' />");
            // PlayerPrefs lines hold key and value separated by a tab.
            File.WriteAllLines(Path.Combine(data, "PlayerPrefs.txt"), new[] { "Pref_InDomain\thigh", "Pref_OutOfDomain\tultra", "Pref_NoDomain\t2" });

            using (var program = new RunningProgram(true, data))
            {
                var configuration = program.Resolve<IConfiguration>();

                // Layer_A is found in SimFleetConfig, the product and Application, and
                // SimFleetConfig wins. Layer_B comes from the product over the root and
                // Application. Layer_C comes from the root. Layer_D is only in Application.
                // Layer_E comes from the country file over the product.
                Assert.Equal(new[] { "simfleet", "product", "root", "application", "country" },
                    new[] { "Layer_A", "Layer_B", "Layer_C", "Layer_D", "Layer_E" }.Select(configuration.GetStrValue));
                // The value ultra lies outside low/high, so it gives the first value of the
                // domain, low, not the high that Application.xml holds. Pref_NoDomain keeps 1 and
                // ignores the 2 in PlayerPrefs.
                Assert.Equal(("high", "low", "1"), (configuration.GetStrValue("Pref_InDomain"), configuration.GetStrValue("Pref_OutOfDomain"), configuration.GetStrValue("Pref_NoDomain")));
                var missing = Assert.Throws<SMKException>(() => configuration.GetStrValue("Layer_F"));
                // The message is matched word for word, in Spanish.
                Assert.Equal("No existe valor para la clave Layer_F", missing.Message);
                // The simulator FSM prefab is named after the root (ST), not after the key (STX).
                Assert.Equal(("STX", "ST", "STSimulatorFSM"), (configuration.ProductModel.ProductKey, configuration.ProductModel.ProductRoot, configuration.ProductModel.ProductSimulatorFsmPrefabName));
                Assert.Equal(Mode.Simulation, program.Resolve<ISimulatorModes>().Mode);
                var fsm = program.ProductFsm;
                Assert.True(UnityHost.RunUntil(() => fsm.ActiveStateName == "LoginScreen", 60));
            }
        }

        // What the program writes back: the configuration menu's accept sets the values chosen (one within the key's
        // domain is taken, one outside it gives the domain's first value, a key that no layer holds is not added); each
        // free practice's scenery writes its settings, which the scene's services read (Testland has no traffic setting:
        // none, with a warning; Cityland's has no cars).
        [Fact]
        public void TheConfigurationMenuAndTheSceneriesWriteTheirSettingsBack()
        {
            var data = TempDataFolder.CopyOfData();
            TempDataFolder.AddParams(data, "Application.xml", "<Param key='Menu_Quality' value='low'><value>low</value><value>high</value></Param>");
            using (var program = new RunningProgram(true, data))
            {
                var configuration = program.Resolve<IConfiguration>();

                // Menu_Unknown is held by no layer, so it is not added: reading it below throws.
                configuration.SetConfigurationParams(new Dictionary<string, string> { { "Configuration_Language", "en-US" }, { "Menu_Quality", "high" }, { "Menu_Unknown", "1" } });
                Assert.Equal(("en-US", "high"), (configuration.Language, configuration.GetStrValue("Menu_Quality")));
                Assert.Throws<SMKException>(() => configuration.GetStrValue("Menu_Unknown"));
                configuration.SetConfigurationParams(new Dictionary<string, string> { { "Menu_Quality", "ultra" } });
                // The value ultra lies outside the domain, so it gives low, the first value, not
                // the high set before.
                Assert.Equal("low", configuration.GetStrValue("Menu_Quality"));

                program.StartFreePractice();
                // Testland, the default scenery, writes no traffic setting. Reading it gives null
                // and logs the warning, which starts with a space.
                Assert.Null(configuration.GetSetting<TrafficSetting>());
                Assert.Contains(" No existe setting definido para TrafficSetting", program.Log);
                Assert.NotNull(configuration.GetSetting<BasicScenerySetting>());
                program.EndExercise();

                program.StartFreePractice(("SCENARIO", "Cityland"));
                Assert.Equal(Host.Traffic.Cars, configuration.GetSetting<TrafficSetting>().amount);
                program.EndExercise();
            }
        }
    }
}
