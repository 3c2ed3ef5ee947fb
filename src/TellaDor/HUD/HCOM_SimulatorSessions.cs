using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Instructor post's session list: a button of each simulator that the network discovery hears (its student), in
    /// the order heard (the session's RowIndex), which the user picks to follow its exercise; a simulator no longer
    /// heard loses its button.
    /// </summary>
    public class HCOM_SimulatorSessions : AbstractHComponent
    {
        [Inject]
        private INetworkService _networkService;

        private HDES_SimulatorSessions sessionsDescriptor;

        // The buttons by the simulator's address.
        private readonly Dictionary<string, HWidget> sessionButtons = new Dictionary<string, HWidget>();

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            sessionsDescriptor = (HDES_SimulatorSessions)descriptor;
        }

        public override void ShowComponent(object screenData)
        {
            // The buttons of the last show go.
            HUDTools.DestroyChildren(sessionsDescriptor.Grid.transform);
            // The address map is cleared together with the destroyed buttons, so no entry points
            // to a destroyed widget.
            sessionButtons.Clear();
            // The sessions already heard are built by the same handler. The handler only reads
            // allSessions, so lastSession can be null.
            HandleOnSessionReceived(null, _networkService.Sessions);
            _networkService.OnSimulationSessionReceived += HandleOnSessionReceived;
            _networkService.OnSimulationSessionDeleted += HandleOnSessionDeleted;
            base.ShowComponent();
        }

        public override void HideComponent()
        {
            _networkService.OnSimulationSessionReceived -= HandleOnSessionReceived;
            _networkService.OnSimulationSessionDeleted -= HandleOnSessionDeleted;
            base.HideComponent();
        }

        private void HandleOnSessionReceived(SimulatorNetSession lastSession, Dictionary<string, SimulatorNetSession> allSessions)
        {
            foreach (SimulatorNetSession session in allSessions.Values)
            {
                HWidget button;
                // Buttons are kept by address: a session heard again updates its own button
                // instead of adding another one.
                if (!sessionButtons.TryGetValue(session.Address, out button))
                {
                    button = _guiService.CreateHUDElement(session.GetType().ToString(), sessionsDescriptor.Grid.gameObject);
                    sessionButtons[session.Address] = button;
                }
                // RowIndex is the button's position among the session buttons in grid order, so it
                // is recomputed for every session on each call.
                session.RowIndex = InGridOrder().IndexOf(button);
                button.ApplyData(session);
            }
            LinkButtons();
        }

        private void HandleOnSessionDeleted(string address)
        {
            HWidget button;
            if (sessionButtons.TryGetValue(address, out button))
            {
                // Unity's Destroy waits until the end of the frame. The entry is removed before
                // relinking, so the dying button is not linked.
                Destroy(button.gameObject);
                sessionButtons.Remove(address);
                LinkButtons();
            }
        }

        // The buttons in the grid's order, the order heard: a new one goes below the others (the dictionary's order is
        // not that once a button is removed).
        private List<HWidget> InGridOrder()
        {
            return sessionButtons.Values.OrderBy(b => b.transform.GetSiblingIndex()).ToList();
        }

        // Up and down go from one button to the next; the first is selected unless another is.
        private void LinkButtons()
        {
            List<Selectable> buttons = InGridOrder().Select(b => b.GetComponent<Selectable>()).ToList();
            HUDNavigation.LinkVertically(buttons);
            // The user's current selection is kept if it is one of these buttons; otherwise the
            // first button is selected.
            if (buttons.Count > 0 && buttons.All(b => EventSystem.current.currentSelectedGameObject != b.gameObject))
            {
                EventSystem.current.SetSelectedGameObject(buttons[0].gameObject);
            }
        }
    }
}
