/*
 * Cargo store for an unload zone that accepts only matching cargo and reports each change in tons
 * through OnCargoVariationInZone. Start sets capacity from the zone type, and AddCargo filters by
 * cargo type before calling SetCargo, which raises the event.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class UnloadZoneContainer : CCargoContainer {

    [Tooltip("Este parametro solo aplica a los camiones dumper de descarga")]
    [FormerlySerializedAs("MaxCargo")]
    public float          zoneCargo          = 100;
    public UnloadZone     _unloadZone;
    [Tooltip("Este parametro solo aplica a los camiones dumper de descarga")]
    public bool           canBeLoadedWhenFull = false;
    private float _addedCargo;

    private void Start() {
        // Dumpers and sand or rock zones use zoneCargo as capacity; any other zone, such as the
        // crusher, is unlimited and never reports when full.
        if (_unloadZone == UnloadZone.SandDumper || _unloadZone == UnloadZone.RockDumper ||
        _unloadZone == UnloadZone.Sand || _unloadZone == UnloadZone.Rocks ) {
            maxCargo = zoneCargo;
        } else {
            maxCargo = float.PositiveInfinity;
            canBeLoadedWhenFull = false;
        }
    }

    float ToTons(float value) {
        return value / 1000F;
    }

    /// <summary>
    /// Sand goes only to sand zones, rock only to rock zones, and the crusher takes either; the
    /// requested amount is kept for the full-zone report. Returns the cargo after the call.
    /// </summary>
    public float AddCargo(float addCargo, CargoType tCargo) {
        _addedCargo = addCargo;
        if (tCargo == CargoType.SAND) {
            if (isSandZone()) {
                SetCargo(addCargo + _cargo);
            }
        }

        if (tCargo == CargoType.ROCK) {
            if (isRockZone()) {
                SetCargo(addCargo + _cargo);
            }
        }

        if (_unloadZone == UnloadZone.Crusher) {
            SetCargo(addCargo + _cargo);
        }

        return _cargo;
    }

    bool isSandZone() {
        return _unloadZone == UnloadZone.SandDumper || _unloadZone == UnloadZone.Sand;
    }

    bool isRockZone() {
        return _unloadZone == UnloadZone.RockDumper || _unloadZone == UnloadZone.Rocks;
    }

    public override void SetCargo(float newCargo) {
        base.SetCargo(newCargo);
        
        // Reports the stored change divided by 1000: 2000 to 2500 reports 0.5. If the stored cargo
        // is unchanged and canBeLoadedWhenFull is set, the requested amount is reported instead.
        if (_prevCargo != _cargo) {
            
            var addedCargo = ToTons(_cargo - _prevCargo);
            OnCargoVariationInZone(addedCargo, _unloadZone);
        } else {
            if (canBeLoadedWhenFull) {
                var addedCargo = ToTons(_addedCargo);
                OnCargoVariationInZone(addedCargo, _unloadZone);
            }
        }
    }

    /// <summary>
    /// Emptying on disable reports the removed cargo as a negative change.
    /// </summary>
    private void OnDisable() {
        SetCargo(0);
    }

    public delegate void CargoVariationInZone(float addedCargo, UnloadZone Zone); 
    public event CargoVariationInZone OnCargoVariationInZone = delegate {};
}
