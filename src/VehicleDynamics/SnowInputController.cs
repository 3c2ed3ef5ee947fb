/*
 * Drives a snow plow from inspector fields for testing and mirrors its state back into public
 * debug fields. Each frame it pushes lift, turn, salt and snow-height values into the plow and
 * spreader, then copies lift, salt and per-blade values out. It needs a SnowPlow on the same
 * GameObject, found in Awake, and it binds the two blade mirrors in Start.
 */
using UnityEngine;

namespace VehicleDynamics
{
  public partial class SnowInputController : MonoBehaviour
  {
    public float snowHeight;
    [Range(-1, 1)]
    public float liftInput;
    [Range(-1, 1)]
    public float leftJostick;
    [Range(-1, 1)]
    public float rightJostick;

    public bool saltSpreadOn;
    [Range(0, 1)]
    public float saltSpreadInput;

    private ISnowPlow snowPlow;
    private ISaltSpreader saltSpreader;

    [Header("Debug")]
    public float saltSpreadRate;
    public float saltSpreadAccumulated;

    public float lift;
    public float liftSpeed;
    public float liftPercentage;
    public float liftRange;
    public float liftFromMinimum;
    public bool isInFloatingMode;

    public BladeDebug leftBlade;
    public BladeDebug rightBlade;

    [System.Serializable]
    public partial class BladeDebug
    {
      /// <summary>
      /// Set through SetBlade; Update reads every value from it, so SetBlade must come first.
      /// </summary>
      IBlade blade;

      public float turnInput;
      public float turn;
      public float affectedHeight;
      public float affectedArea;
      public float removingRate;
      public float snowRemovedAccumulated;
      public float throwingDistance;
      public float turnPercentage;
      public float range;
      public float turnFromMinimun;
      public Vector3 position;

      public void SetBlade(IBlade blade)
      {
        this.blade = blade;
      }
      public void Update()
      {
        turnInput = blade.TurnInput;
        turn = blade.Turn;
        affectedHeight = blade.AffectedHeight;
        affectedArea = blade.AffectedArea;
        removingRate = blade.RemovingRate;
        snowRemovedAccumulated = blade.SnowRemovedAccumulated;
        throwingDistance = blade.ThrowingDistance;
        turnPercentage = blade.TurnPercentage;
        range = blade.Range;
        turnFromMinimun = blade.TurnFromMinimum;
        position = blade.LimitPosition;
      }
    }


    private void Awake()
    {
      snowPlow = GetComponent<SnowPlow>();
      saltSpreader = snowPlow.SaltSpreader;
    }

    private void Start()
    {
      leftBlade.SetBlade(snowPlow.LeftBlade);
      rightBlade.SetBlade(snowPlow.RightBlade);
    }

    void Update()
    {
      // Inputs are pushed every frame even when unchanged; SetOn ignores repeats, so the
      // spreader's status event only fires on a real toggle.
      SetInput();
      GetValues();
      leftBlade.Update();
      rightBlade.Update();
    }

    private void SetInput()
    {
      snowPlow.SetLiftInput(this.liftInput);
      saltSpreader.SetOn(saltSpreadOn);
      saltSpreader.SetSaltSpreaderInput(saltSpreadInput);
      snowPlow.SetTurnInput(leftJostick, rightJostick);
      snowPlow.SetSnowHeight(snowHeight);
    }

    private void GetValues()
    {
      saltSpreadRate = saltSpreader.SpreadRate;
      saltSpreadAccumulated = saltSpreader.SpreadAccumulated;

      lift = snowPlow.Lift;
      liftSpeed = snowPlow.LiftSpeed;
      liftPercentage = snowPlow.LiftPercentage;
      liftRange = snowPlow.Range;
      liftFromMinimum = snowPlow.LiftFromMinimum;
      isInFloatingMode = snowPlow.IsInFloatingMode;
    }

    /// <summary>
    /// Lowers the plow's minimum lift and drives it down through SnowPlow.SetHydraulicFailure.
    /// </summary>
    [ContextMenu("Hydraulic Failure")]
    private void HydaulicFailure()
    {
      snowPlow.SetHydraulicFailure(true);
    }

    /// <summary>
    /// Has no effect while blade control is disabled, since SetFloatingMode returns early.
    /// </summary>
    [ContextMenu("Toggle Floating Mode")]
    private void FloatingMode()
    {
      snowPlow.SetFloatingMode(!snowPlow.IsInFloatingMode);
    }
  }
}
