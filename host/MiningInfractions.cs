// What the assets of MS, the mining simulator, hold for its infractions, built in code as the host builds the other
// assets: its own Infractions prefab (the one that its simulation scene's InfractionInstaller binds for the product,
// as each product's scene names its own, the truck's being ST's), whose detector is the dumper's: parked (handbrake on,
// at most 1 m/s) with its dump body raised. The detector reads the vehicle's dump body, which only the dumper has: the
// prefab is MS's when the exercise's vehicle (VEHICLE_TYPE) is the dumper; for a tracked machine (the excavator and the
// bulldozer) it holds the truck's detectors that a tracked machine feeds; the product's otherwise.
using TellaDor.Services.Infraction;
using UnityEngine;

namespace TellaDor.Host
{
    public static class MiningInfractions
    {
        // The product's Infractions prefab: MS's own when the product is MS and the vehicle its dumper or a tracked machine.
        public static Services.Infractions InfractionsPrefab(Services.Infractions productPrefab)
        {
            string vehicle;
            Zenject.ProjectContext.Instance.Container.Resolve<Services.IContextService>().OriginalExerciseParameteres.TryGetValue("VEHICLE_TYPE", out vehicle);
            var tracked = vehicle == Machinery.Excavator || vehicle == Machinery.Bulldozer;
            if (JALTALORMonoInstaller.Configuration.ProductModel.ProductRoot != Mining.Product || (vehicle != Machinery.Dumper && !tracked))
            {
                return productPrefab;
            }
            var prefab = TellaDorHost.Prefab<Services.Infractions>("MSInfractions");
            if (tracked)
            {
                InfractionObjects.Detectors(prefab, false);
            }
            else
            {
                InfractionObjects.Detector<ParkWithBucketRaisedInfraction>(prefab, InfractionId.ParkWithBucketRaised, Category.Security);
            }
            return prefab.GetComponent<Services.Infractions>();
        }
    }
}
