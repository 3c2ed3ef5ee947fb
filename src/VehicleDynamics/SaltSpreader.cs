/*
 * Turns a spread input into a salt flow rate while the spreader is switched on, and keeps a
 * running total of what was spread. Init must run before UpdateSaltPreader, which is called each
 * frame, because only Init creates the quadrature object. SetOn raises the status event only when
 * the state actually changes.
 */
using System;
using System.ComponentModel;
using UnityEngine;

namespace VehicleDynamics
{
  [Serializable]
  public class SaltSpreader : ISaltSpreader
  {

    [SerializeField] private float maxSpread = 0;
    [SerializeField] private float maxSpreadInput;
    [SerializeField] private float minSpreadInput = 0;

    private TrapezoidalQuadrature integral;

    [DefaultValue(0.0f)]
    public float Input { get; private set; }
    [DefaultValue(false)]
    public bool IsOn { get; private set; }
    public event Action OnChangeSaltSpreaderStatus;

    public void SetOn(bool isOn)
    {
      if (isOn == IsOn) return;

      IsOn = isOn;

      if (OnChangeSaltSpreaderStatus != null)
      {
        OnChangeSaltSpreaderStatus();
      }
    }

    [DefaultValue(0.0f)]
    public float SpreadRate { get; private set; }
    [DefaultValue(0.0f)]
    public float SpreadAccumulated { get; private set; }

    public void Init()
    {
      integral = new TrapezoidalQuadrature();
    }

    public void UpdateSaltPreader()
    {
      this.SpreadRate = IsOn ? Input * maxSpread : 0;

      integral.Update(SpreadRate, Time.deltaTime);
      SpreadAccumulated = integral.SumArea;
    }

    public void SetSaltSpreaderInput(float input)
    {
      // Normalises and clamps the input to 0..1: with limits 0 and 10, an input of 5 gives 0.5 and
      // 12 gives 1.
      this.Input = Mathf.InverseLerp(minSpreadInput, maxSpreadInput, input);
    }
  }
}
