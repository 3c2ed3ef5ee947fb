using System.Globalization;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using static TellaDor.Services.DriverTargetService;

namespace TellaDor.HUD
{
    /// <summary>
    /// Muestra la posición de un pedal (relleno y porcentaje) leída del DataBus y el rango objetivo que el
    /// panel de indicación de pedales le fija.
    /// </summary>
    public abstract class HCOM_PedalHandler : AbstractHComponent
    {
        [Inject]
        protected IDataBusService databus;

        private HDES_PedalDescriptor _descriptor;

        /// <summary>
        /// Clave del DataBus con la posición del pedal (0..1).
        /// </summary>
        protected abstract DataBusKey PedalKey { get; }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _descriptor = (HDES_PedalDescriptor)descriptor;
            HUDTools.SetActive(_descriptor.TargetTransform.gameObject, false);
            databus.SubscribeOnChangeValue(PedalKey, OnPedalValue);
        }

        public override void ShowComponent(object screenData)
        {
        }

        /// <summary>
        /// Coloca las marcas superior e inferior del objetivo sobre el relleno del pedal.
        /// </summary>
        public void SetObjetive(TargetKey targetType, float minValue, float maxValue)
        {
            HUDTools.SetActive(_descriptor.TargetTransform.gameObject, _descriptor.HasTarget);
            float height = _descriptor.FillImage.rectTransform.rect.height;
            SetHeight(_descriptor.DownTargetTransform, Mathf.Clamp01(minValue) * height);
            SetHeight(_descriptor.UpTargetTransform, Mathf.Clamp01(maxValue) * height);
        }

        private static void SetHeight(RectTransform mark, float height)
        {
            Vector2 position = mark.anchoredPosition;
            position.y = height;
            mark.anchoredPosition = position;
        }

        private void OnPedalValue(DataBusObject dataBusObject)
        {
            float value = Mathf.Clamp01((float)dataBusObject.Value);
            _descriptor.FillImage.fillAmount = value;
            if (ObjectUtil.IsNotNull(_descriptor.Text))
            {
                _descriptor.Text.text = Mathf.RoundToInt(value * 100).ToString(CultureInfo.InvariantCulture) + "%";
            }
        }

        private void OnDestroy()
        {
            if (databus != null)
            {
                databus.UnsubscribeOnChangeValue(PedalKey, OnPedalValue);
            }
        }
    }
}
