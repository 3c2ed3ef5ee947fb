using System;
using System.Diagnostics;
using System.IO;
using TellaDor.Exceptions;
using TellaDor.Host;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests
{
    // The product configuration (Configuration): layered settings, PlayerPrefs within a key's domain, the product model.
    public class ConfigurationTests
    {
        // As GlobalInstaller does: a new Configuration initialized from Application.dataPath.
        private static Configuration.Configuration Initialize(string data)
        {
            UnityHost.DataPath = data;
            var configuration = new Configuration.Configuration();
            configuration.Initialize();
            return configuration;
        }

        // The host program started with a command-line setting, in a working folder that holds its data.
        [Fact]
        public void TheProgramsCommandLineComesBeforeEveryConfigurationFile()
        {
            var work = Directory.CreateTempSubdirectory().FullName;
            var data = Path.Combine(work, "data");
            Directory.Move(TempDataFolder.CopyOfData(), data);
            TempDataFolder.WriteParams(data, "products/SimFleetConfig.xml", "Configuration", "<Param key='Configuration_ProductModel' value='ST' />");
            TempDataFolder.WriteParams(data, "products/product_config_STX.xml", "product",
                "<Param key='Configuration_ProductRoot' value='ST' /><Param key='Product_Key' value='STX' />");
            var dotnet = Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet";
            var start = new ProcessStartInfo(dotnet) { WorkingDirectory = work, RedirectStandardOutput = true };
            foreach (var argument in new[] { typeof(TellaDorHost).Assembly.Location, "--frames", "1", "-Configuration_ProductModel", "STX" })
            {
                start.ArgumentList.Add(argument);
            }

            using (var host = Process.Start(start))
            {
                var output = host.StandardOutput.ReadToEndAsync();
                if (!host.WaitForExit(60000))
                {
                    host.Kill(true);
                }

                Assert.Contains("TellaDor host: product STX, mode Simulation", output.Result);
            }
        }

        [Fact]
        public void AKeyIsTakenFromSimFleetThenTheProductThenApplicationAndAMissingKeyIsAnError()
        {
            UnityHost.Reset();
            var data = TempDataFolder.CopyOfData();
            TempDataFolder.AddParams(data, "Application.xml",
                "<Param key='Layer_A' value='application' /><Param key='Layer_B' value='application' /><Param key='Layer_C' value='application' />");
            TempDataFolder.AddParams(data, "products/product_config_ST.xml",
                "<Param key='Layer_A' value='product' /><Param key='Layer_B' value='product' />");
            TempDataFolder.WriteParams(data, "products/SimFleetConfig.xml", "Configuration", "<Param key='Layer_A' value='simfleet' />");

            var configuration = Initialize(data);

            Assert.Equal("simfleet", configuration.GetStrValue("Layer_A"));
            Assert.Equal("product", configuration.GetStrValue("Layer_B"));
            Assert.Equal("application", configuration.GetStrValue("Layer_C"));
            var missing = Assert.Throws<SMKException>(() => configuration.GetStrValue("Layer_D"));
            Assert.Equal("No existe valor para la clave Layer_D", missing.Message);
        }

        [Fact]
        public void APlayerPrefsValueCountsOnlyWithinTheKeysDomain()
        {
            UnityHost.Reset();
            var data = TempDataFolder.CopyOfData();
            TempDataFolder.AddParams(data, "Application.xml",
                "<Param key='Pref_InDomain' value='low'><value>low</value><value>high</value></Param>" +
                "<Param key='Pref_OutOfDomain' value='high'><value>low</value><value>high</value></Param>" +
                "<Param key='Pref_NoDomain' value='1' />");
            File.WriteAllLines(Path.Combine(data, "PlayerPrefs.txt"), new[] { "Pref_InDomain\thigh", "Pref_OutOfDomain\tultra", "Pref_NoDomain\t2" });

            var configuration = Initialize(data);

            Assert.Equal("high", configuration.GetStrValue("Pref_InDomain"));
            Assert.Equal("low", configuration.GetStrValue("Pref_OutOfDomain"));
            Assert.Equal("1", configuration.GetStrValue("Pref_NoDomain"));
        }

        [Fact]
        public void TheProductModelMergesTheRootProductTheProductAndItsCountry()
        {
            UnityHost.Reset();
            var data = TempDataFolder.CopyOfData();
            var application = Path.Combine(data, "configuration", "Application.xml");
            File.WriteAllText(application, File.ReadAllText(application).Replace("key=\"Configuration_ProductModel\" value=\"ST\"", "key=\"Configuration_ProductModel\" value=\"STX\""));
            TempDataFolder.WriteParams(data, "products/product_config_STX.xml", "product",
                "<Param key='Configuration_ProductRoot' value='ST' /><Param key='Product_Key' value='STX' />" +
                "<Param key='Merge_Product' value='product' /><Param key='Merge_Country' value='product' />");
            TempDataFolder.WriteParams(data, "products/byproductsByCountry/product_config_STX_MX.xml", "product",
                "<Param key='Merge_Country' value='country' />");

            var configuration = Initialize(data);

            Assert.Equal("STX", configuration.ProductModel.ProductKey);
            Assert.Equal("ST", configuration.ProductModel.ProductRoot);
            Assert.Equal("STSimulatorFSM", configuration.ProductModel.ProductSimulatorFsmPrefabName);
            Assert.Equal("product", configuration.GetStrValue("Merge_Product"));
            Assert.Equal("country", configuration.GetStrValue("Merge_Country"));
        }
    }
}
