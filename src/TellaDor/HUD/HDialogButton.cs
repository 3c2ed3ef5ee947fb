using System;
using TellaDor.Services;
using UnityEngine.EventSystems;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Accept or cancel button of a popup: clicking or submitting it gives its signal to the popup's callback, and
    /// unless the callback keeps it (returns false), to the GUI service, which closes the popup.
    /// </summary>
    public class HDialogButton : HWidget, IPointerClickHandler, ISubmitHandler
    {
        public Func<string, bool> signalCallback;

        public DIALOG_SIGNAL DialogSignal;

        [Inject]
        private IGUIService guiService;

        public void OnPointerClick(PointerEventData eventData)
        {
            SendSignal();
        }

        public void OnSubmit(BaseEventData eventData)
        {
            SendSignal();
        }

        private void SendSignal()
        {
            var signal = DialogSignal.ToString();
            if (signalCallback == null || signalCallback(signal))
            {
                guiService.EvaluatePopupSignal(signal);
            }
        }

        public override void ApplyData(object data)
        {
        }

        public override void RefreshData(object data)
        {
        }
    }
}
