/*
 * Draws the four-wheel-drive transfer and differential lock lamps by setting image alpha, on
 * behalf of the panel components that own it. Transfer and lock requests are always stored but
 * shown only while IsEngineRunning is true. In that case a transfer change restarts a blink
 * sequence through the coroutine service. SetTransfer ends by reapplying the stored lock, so the
 * lock lamps follow every transfer redraw.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine.UI;
using VehicleDynamics;

namespace TellaDor.HUD {
  public class PPIndicatorsHandler {
    ICoroutineService _coroutineService;
    HDES_PP_Indicators _descriptor;
    /// <summary>
    /// Set by the owning components. SetLock ORs it into the Differential lamp, so a broken
    /// transmission keeps that lamp lit even without a lock.
    /// </summary>
    public bool IsTransmissionBroken;
    TransferState _transferState;
    bool _differentialLock;
    IEnumerator<float> _coroutine;

    public PPIndicatorsHandler(HDES_PP_Indicators descriptor, ICoroutineService coroutineService) {
      _descriptor = descriptor;
      _coroutineService = coroutineService;
    }

    public bool IsEngineRunning { get; set; }

    public void TransferPosition(TransferState transferState) {
      _transferState = transferState;

      if (!IsEngineRunning) {
        return;
      }

      // Stopping the previous run first keeps two sequences from interleaving, so quick changes
      // restart from the beginning with the newest state.
      if (_coroutine.IsNotNull()) {
        _coroutineService.StopCoroutine(this, _coroutine);
      }

      _coroutine = _coroutineService.StartCoroutine(this, Co_Transfer());
    }

    /// <summary>
    /// The lamps are on at 0s, off at 1s, on at 2s, off at 3s and on from 4s onward. Each "on" step
    /// reads _transferState at that moment.
    /// </summary>
    IEnumerator<float> Co_Transfer() {
      SetTransfer(true);
      yield return CoroutineUtils.WaitForSeconds(1);
      SetTransfer(false);
      yield return CoroutineUtils.WaitForSeconds(1);
      SetTransfer(true);
      yield return CoroutineUtils.WaitForSeconds(1);
      SetTransfer(false);
      yield return CoroutineUtils.WaitForSeconds(1);
      SetTransfer(true);
    }

    public void SetTransfer(bool state) {
      if (state) {
        // FourH lights all wheels and 4H, and TwoH lights only the back wheels and 2H. Any other
        // state lights all wheels with 4L and Block2.
        if (_transferState == TransferState.FourH) {
          SetActive(_descriptor.WheelFL, true);
          SetActive(_descriptor.WheelFR, true);
          SetActive(_descriptor.WheelBL, true);
          SetActive(_descriptor.WheelBR, true);
          SetActive(_descriptor.Transfer4H, true);
          SetActive(_descriptor.Transfer4L, false);
          SetActive(_descriptor.Transfer2H, false);
          SetActive(_descriptor.Block2, false);
        }
        else if (_transferState == TransferState.TwoH) {
          SetActive(_descriptor.WheelFL, false);
          SetActive(_descriptor.WheelFR, false);
          SetActive(_descriptor.WheelBL, true);
          SetActive(_descriptor.WheelBR, true);
          SetActive(_descriptor.Transfer4H, false);
          SetActive(_descriptor.Transfer4L, false);
          SetActive(_descriptor.Transfer2H, true);
          SetActive(_descriptor.Block2, false);
        }
        else {
          SetActive(_descriptor.WheelFL, true);
          SetActive(_descriptor.WheelFR, true);
          SetActive(_descriptor.WheelBL, true);
          SetActive(_descriptor.WheelBR, true);
          SetActive(_descriptor.Transfer4H, false);
          SetActive(_descriptor.Transfer4L, true);
          SetActive(_descriptor.Transfer2H, false);
          SetActive(_descriptor.Block2, true);
        }
      }
      else {
        SetActive(_descriptor.WheelFL, false);
        SetActive(_descriptor.WheelFR, false);
        SetActive(_descriptor.WheelBL, false);
        SetActive(_descriptor.WheelBR, false);
        SetActive(_descriptor.Transfer4H, false);
        SetActive(_descriptor.Transfer4L, false);
        SetActive(_descriptor.Transfer2H, false);
        SetActive(_descriptor.Block2, false);
      }

      SetLock(_differentialLock);
    }



    public void SetLock(bool differentialLock) {
      _differentialLock = differentialLock;
      
      // While the engine is stopped, the lock is only stored; the next SetTransfer after the
      // engine starts draws it.
      if (!IsEngineRunning) {
        return;
      }
      
      SetActive(_descriptor.Block1, _differentialLock);
      SetActive(_descriptor.Differential, IsTransmissionBroken || _differentialLock);
    }

    public void SetActive(Image sprite, bool set) {
      UnityEngine.Color color = sprite.color;
      // Only alpha changes, to 1 or 0, so the image keeps its colour and its object state.
      color.a = set ? 1f : 0f;
      sprite.color = color;
    }
  }
}
