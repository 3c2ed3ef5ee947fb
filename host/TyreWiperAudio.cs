// The truck's sounds of its tyres and its wipers, as its prefab holds them: beside its other audio managers (on the
// "Audio" child of its root, host/AudioPassengers.cs), the skid and rolling sounds (VehicleSkidAudioManager, with the
// grounds whose sound it tells apart: Testland's asphalt, grass, sand and gravel) and the wipers' sound
// (WipersAudioManager, at the speed of the wiper switch while the key is in); and the wind's sound (WindAudioManager,
// on an object of its own, which it moves to the truck's model and to the side the wind comes from), louder as the
// wind drags the truck harder (its drag force, host/Vehicles.cs).
using TellaDor.Services.Audio.Managers;
using UnityEngine;

namespace TellaDor.Host
{
    public static class TyreWiperAudio
    {
        // The grounds besides the roads' asphalt (InfractionObjects.Asphalt).
        public static readonly PhysicMaterial Grass = new PhysicMaterial { name = "Grass" };
        public static readonly PhysicMaterial Sand = new PhysicMaterial { name = "Sand" };
        public static readonly PhysicMaterial Gravel = new PhysicMaterial { name = "Gravel" };

        public static void Equip(GameObject audio)
        {
            var skid = audio.AddComponent<VehicleSkidAudioManager>();
            skid._asphaltMaterial = InfractionObjects.Asphalt;
            skid._grassMaterial = Grass;
            skid._sandMaterial = Sand;
            skid._gravelMaterial = Gravel;
            audio.AddComponent<WipersAudioManager>();
            var wind = UnityHost.BuildAsset(() => new GameObject("WindAudio"));
            wind.transform.SetParent(audio.transform, false);
            wind.AddComponent<WindAudioManager>();
        }
    }
}
