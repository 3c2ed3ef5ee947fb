/*
 * Popup data that carries monitor settings; title and message are overridden to use fields of this
 * class.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class MonitorSettingsPopupData : PopUpData
    {
        public HMonitorSettings hMonitorSettings;

        private string _title;
        public override string title { get => _title; set => _title = value; }

        private string _message;
        public override string message { get => _message; set => _message = value; }
    }
}
