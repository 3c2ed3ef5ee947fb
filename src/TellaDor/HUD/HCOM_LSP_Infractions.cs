/*
 * Keeps two-digit infraction counters for exam and non-exam categories and, when VR is active,
 * shows a popup for each new infraction. Subscription starts in ShowComponent and ends in
 * OnDestroy. OnDestroy also destroys the single popup data object that Construct creates and every
 * popup reuses.
 */
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD {
  public class HCOM_LSP_Infractions : AbstractHComponent {
    private IInfractionService _infractionService;
    private HDES_LSP_Infractions _descriptor;
    private InfractionPopupData _infractionData;
    private InfractionId _lastInfractionId;
    private float _lastInfractionTimestamp;

    [Inject]
    void Construct(IInfractionService infractionService) {
      _infractionService = infractionService;
      _infractionData = ScriptableObject.CreateInstance<InfractionPopupData>();
    }

    public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
      base.InitializeComponent(screen, descriptor);
      _descriptor = (HDES_LSP_Infractions) ComponentDescriptor;
    }

    public override void ShowComponent(object screenData) {
      _infractionService.SubscribeAnyInfraction(HandleOnInfraction);
    }

    void HandleOnInfraction(InfractionEventData infractionEventData) {
      UpdateCounterData(infractionEventData.Category == Category.EXAM
        ? _descriptor.InfractionsSlot
        : _descriptor.PraxisSlot, _infractionService.Count(infractionEventData.Category));

      // A repeat of the last id is ignored unless more than 5 seconds of game time have passed
      // since it was last accepted: the same id at 10s and 13s yields one popup, and at 16s a
      // second one. The id and time are recorded even when VR is off.
      if (_lastInfractionId != infractionEventData.Id ||
          (_lastInfractionId == infractionEventData.Id && Time.time - _lastInfractionTimestamp > 5)) {
        _lastInfractionId = infractionEventData.Id;
        _lastInfractionTimestamp = Time.time;
        if (_guiService.IsVRActive) {
          ShowInfractionPopup(infractionEventData);
        }
      }
    }

    void ShowInfractionPopup(InfractionEventData infractionEventData) {
      _infractionData.message = infractionEventData.LocutionKey;
      _infractionData.autoClose = true;
      _infractionData.closeAt = 2f;
      _infractionData.InfractionCategory = infractionEventData.Category;
      _infractionData.ShowInVR = _guiService.IsVRActive;
      GUIService.ShowPopup(_infractionData, "InfractionPopupPrefab", POPUP_CLOSE_MODE.ALL);
    }

    private new void OnDestroy() {
      _infractionService?.UnSubscribeAnyInfraction(HandleOnInfraction);
      Destroy(_infractionData);
    }

    static void UpdateCounterData(System.Collections.Generic.IReadOnlyList<UnityEngine.UI.Text> descriptorPraxisSlot,int count) {
      // Counts are clamped to 0..99 and index 1 takes the tens, so 7 shows as 0 and 7, and 123
      // shows as 9 and 9.
      int truncatedCount = Mathf.Clamp(count, 0, 99);
      descriptorPraxisSlot[1].text = (truncatedCount / 10).ToString();
      descriptorPraxisSlot[0].text = (truncatedCount % 10).ToString();
    }

  }
}
