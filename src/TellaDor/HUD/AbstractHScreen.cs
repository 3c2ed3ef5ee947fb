/*
 * Builds the screen's components from the descriptors under it, then forwards show, hide and
 * message calls to them. InitializeScreen must run first, since the other calls reach only
 * components registered in the components dictionary. Only the components that also implement
 * ICanShowMessages receive the message calls. GoBack and GoFront only change the alpha of a
 * CanvasGroup on the screen's own object, and do nothing if there is none.
 */
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// A screen of the HUD (a prefab that the GUI service creates through ProxyScreen). Each descriptor of its
    /// hierarchy gets the component that DescriptorsToHandler.xml pairs with it ("descriptorsToComponents"),
    /// initialized with the screen; showing or hiding the screen shows or hides its components. The HUD messages
    /// that it is given go to its components that show messages.
    /// </summary>
    public abstract class AbstractHScreen : MonoBehaviour, IHScreen, ICanShowMessages
    {
        [Inject]
        protected IConfiguration _configuration;

        [Inject]
        protected IGUIService _GUIService;

        [Inject]
        protected DiContainer container;

        /// <summary>
        /// Keyed by the descriptor's type name as Type.ToString gives it. Each value must be a name
        /// that Type.GetType can resolve, so a type outside the calling assembly or mscorlib needs
        /// its assembly-qualified name.
        /// </summary>
        [Inject(Id = "descriptorsToComponents")]
        private Dictionary<string, string> descriptorsToComponents;

        [SerializeField]
        private GameObject firstSelectable;

        /// <summary>
        /// Keyed by ComponentID, so a second component with the same ID replaces the first. Only
        /// the last one registered is then shown, hidden or sent messages.
        /// </summary>
        protected readonly Dictionary<string, IHComponent> components = new Dictionary<string, IHComponent>();

        // HideScreen has hidden the components, which not every component's show with data shows again.
        private bool componentsHidden;

        private readonly string logTag = typeof(AbstractHScreen).Name;

        public GameObject firstSelectableObject { get { return firstSelectable; } set { firstSelectable = value; } }

        public GameObject lastSelectedObject { get; set; }

        public GameObject defaultSelectedObjectInScreen { get { return firstSelectableObject; } }

        public bool DebugMode { get; set; }

        public virtual bool IsVRScreen { get { return false; } }

        public bool StaticScreen { get; set; }

        public virtual void InitializeScreen()
        {
            CreateComponents(gameObject);
        }

        public virtual void ShowScreen(object screenData)
        {
            gameObject.SetActive(true);
            // After HideScreen, each component first gets the parameterless show to bring it back,
            // then the show with data. For example, HideScreen followed by ShowScreen(d) calls
            // ShowComponent() and then ShowComponent(d) on every component.
            if (componentsHidden)
            {
                foreach (var component in components.Values)
                {
                    component.ShowComponent();
                }
                componentsHidden = false;
            }
            foreach (var component in components.Values)
            {
                component.ShowComponent(screenData);
            }
        }

        public virtual void HideScreen()
        {
            foreach (var component in components.Values)
            {
                component.HideComponent();
            }
            // Set before the object is deactivated, so the next ShowScreen knows it must restore
            // the components first.
            componentsHidden = true;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows an instance that the screen has made under it (e.g. the vehicle's dashboard), with the components
        /// of its descriptors.
        /// </summary>
        protected void ShowScreenChildInstance(GameObject instance)
        {
            gameObject.SetActive(true);
            // Components made here join the same dictionary as the screen's own, so later hides
            // and messages reach them too. Calling this again on the same instance reuses its
            // components and initializes them again.
            foreach (var component in CreateComponents(instance))
            {
                component.ShowComponent(null);
            }
        }

        public virtual bool MustShowMonitorBackground()
        {
            return false;
        }

        public virtual string GetMaterialBackgroundName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Monitor of the screen, -1 for the main monitor.
        /// </summary>
        public virtual int GetMonitorIndexForThisScreen()
        {
            return -1;
        }

        /// <summary>
        /// Transform from which the screen hangs in VR.
        /// </summary>
        public virtual Transform GetRootPivot()
        {
            return transform;
        }

        public void RegisterComponent(IHComponent component)
        {
            // A component registered from outside the descriptors gets the same show, hide and
            // message calls as the built ones.
            components[component.ComponentID] = component;
        }

        public void ShowComponent(string id)
        {
            // Indexing throws KeyNotFoundException for an ID that was never registered; the same
            // holds for HideComponent.
            components[id].ShowComponent();
        }

        public void HideComponent(string id)
        {
            components[id].HideComponent();
        }

        public void ShowMessage(IHUDMessage message)
        {
            ForEachMessagesComponent(component => component.ShowMessage(message));
        }

        /// <summary>
        /// Both obsolete overloads do nothing; only the IHUDMessage overload reaches the
        /// components.
        /// </summary>
        [Obsolete("Usar ShowMessage(IHUDMessage)")]
        public void ShowMessage()
        {
        }

        [Obsolete("Usar ShowMessage(IHUDMessage)")]
        public void ShowMessage(string message)
        {
        }

        public void HideMessage()
        {
            ForEachMessagesComponent(component => component.HideMessage());
        }

        public void HideMessage(IHUDMessage message)
        {
            ForEachMessagesComponent(component => component.HideMessage(message));
        }

        private void ForEachMessagesComponent(Action<ICanShowMessages> action)
        {
            foreach (var component in components.Values)
            {
                var messagesComponent = component as ICanShowMessages;
                // Components that cannot show messages are skipped, not treated as an error.
                if (messagesComponent != null)
                {
                    action(messagesComponent);
                }
            }
        }

        // Behind a popup the screen is dimmed, as the popups are.
        public virtual void GoBack()
        {
            SetAlpha(0.2f);
        }

        public virtual void GoFront()
        {
            SetAlpha(1f);
        }

        private void SetAlpha(float alpha)
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.alpha = alpha;
            }
        }

        private List<IHComponent> CreateComponents(GameObject root)
        {
            var created = new List<IHComponent>();
            // Passing true also finds descriptors on inactive objects, so components exist before
            // their part of the hierarchy is first shown.
            foreach (var descriptor in root.GetComponentsInChildren<AbstractHComponentDescriptor>(true))
            {
                string componentTypeName;
                if (!descriptorsToComponents.TryGetValue(descriptor.GetType().ToString(), out componentTypeName))
                {
                    // A descriptor with no pairing is skipped with a warning, so the screen still
                    // builds without it.
                    Debug.LogWarning(logTag + " No component for descriptor [" + descriptor.GetType() + "] in " + name);
                    continue;
                }

                var componentType = Type.GetType(componentTypeName);
                if (componentType == null)
                {
                    Debug.LogError(logTag + " Component [" + componentTypeName + "] of descriptor [" + descriptor.GetType() + "] not found");
                    continue;
                }

                // Reuses a component of that type already on the descriptor's object, so none is
                // added twice. Otherwise the container adds one so its injections are filled. The
                // cast throws InvalidCastException if the paired type does not implement
                // IHComponent.
                var existing = descriptor.GetComponent(componentType);
                var component = (IHComponent)(existing != null ? existing : container.InstantiateComponent(componentType, descriptor.gameObject));
                component.InitializeComponent(this, descriptor);
                RegisterComponent(component);
                created.Add(component);
            }
            return created;
        }
    }
}
