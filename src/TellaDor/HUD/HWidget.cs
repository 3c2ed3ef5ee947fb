using TellaDor.Services;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the HUD elements (buttons, digits ...) inside a component: the component and the screen that hold
    /// it set themselves on it, and fill it with their data through ApplyData / RefreshData.
    /// </summary>
    public abstract class HWidget : MonoBehaviour
    {
        [Inject]
        protected IEventHUB eventHUB;

        [Inject]
        protected ILocalizationService _localization;

        protected string logTag { get { return GetType().Name + " "; } }

        /// <summary>
        /// Component that holds the element.
        /// </summary>
        public virtual AbstractHComponent ParentComponent { get; set; }

        /// <summary>
        /// Screen that holds the element.
        /// </summary>
        public IHScreen ContainerScreen { get; set; }

        /// <summary>
        /// Navigation of the element among its siblings, as the component sets it on the element's button.
        /// </summary>
        public Navigation KeyNavegation { get; set; }

        /// <summary>
        /// Fills the element with its data.
        /// </summary>
        public abstract void ApplyData(object data);

        /// <summary>
        /// Refreshes the element with new data (e.g. the options of its parameter).
        /// </summary>
        public abstract void RefreshData(object data);
    }
}
