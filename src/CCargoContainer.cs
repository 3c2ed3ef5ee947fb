/*
 * Holds a cargo amount clamped between a minimum and a maximum, and keeps the fill ratio along
 * with the previous amount and ratio, so subclasses can compare values before and after each
 * change.
 */
using UnityEngine;

public class CCargoContainer : MonoBehaviour
{
    [System.NonSerialized] public float _minCargo;
    protected float _cargo, _prevCargo, _prevRatio;
    [System.NonSerialized] public float _ratio;
    public float GetCargo()
    {
        return _cargo;
    }
    public virtual float MaxCargo
    {
        get { return maxCargo; }
    }
    public virtual void SetCargo(float newCargo)
    {
        _prevCargo = _cargo;
        _cargo = newCargo;

        // The maximum clamp runs first, so if the minimum is above the maximum, the minimum wins.
        _cargo = _cargo > MaxCargo ? MaxCargo : _cargo;
        _cargo = _cargo < _minCargo ? _minCargo : _cargo;

        _prevRatio = _ratio;
        _ratio = _cargo / MaxCargo;
    }
    public float AddCargo(float addCargo)
    {
        SetCargo(addCargo + _cargo);
        return _cargo;
    }
    public float GetCargoRatio
    {
        get { return _ratio; }
    }

    protected float maxCargo = 100;
}
