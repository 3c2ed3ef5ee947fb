using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    /// <summary>
    /// The breakdowns of a vehicle, on the root of its physics vehicle. The first time they are needed they are injected
    /// and set up on the user vehicle (a breakdown that does not apply to the vehicle disables itself then); from then
    /// on the controller breaks, repairs and toggles them by id and tells its listeners.
    /// </summary>
    public class BaseBreakdownController : MonoBehaviour, IBreakdownController
    {
        [SerializeField] protected List<Breakdown> breakdowns = new List<Breakdown>();

        [Inject] private DiContainer container;

        private IUserVehicle userVehicle;
        private bool isSetUp;

        public event Action<Breakdown> OnBrokendown;
        public event Action<Breakdown> OnRepaired;
        public event Action<Breakdown> OnToggled;

        public virtual void Init()
        {
            userVehicle = GetComponent<IUserVehicle>();
            isSetUp = false;
        }

        public List<Breakdown> GetBrokendowns()
        {
            SetUp();
            return breakdowns.Where(breakdown => breakdown.IsEnabled).ToList();
        }

        public List<Id> GetAllIdVehicleBreakdowns()
        {
            return GetBrokendowns().Select(breakdown => breakdown.Id).ToList();
        }

        /// <summary>
        /// Breaks the breakdown of that id if it is repaired, repairs it if it is broken.
        /// </summary>
        public void Toggle(Id id)
        {
            Breakdown breakdown = GetBrokendowns().FirstOrDefault(b => b.Id == id);
            if (breakdown == null)
            {
                return;
            }

            if (breakdown.IsBrokenDown)
            {
                Repair(breakdown);
            }
            else
            {
                Break(breakdown);
            }
        }

        public void RepairAll()
        {
            foreach (Breakdown breakdown in GetBrokendowns().Where(b => b.IsBrokenDown))
            {
                Repair(breakdown);
            }
        }

        private void Break(Breakdown breakdown)
        {
            breakdown.Break();
            if (!breakdown.IsBrokenDown)
            {
                return;
            }
            OnBrokendown?.Invoke(breakdown);
            OnToggled?.Invoke(breakdown);
        }

        private void Repair(Breakdown breakdown)
        {
            breakdown.Repair();
            if (breakdown.IsBrokenDown)
            {
                return;
            }
            OnRepaired?.Invoke(breakdown);
            OnToggled?.Invoke(breakdown);
        }

        private void SetUp()
        {
            if (isSetUp)
            {
                return;
            }
            foreach (Breakdown breakdown in breakdowns)
            {
                container.Inject(breakdown);
                breakdown.Setup(userVehicle);
            }
            isSetUp = true;
        }

        private void OnDestroy()
        {
            if (!isSetUp)
            {
                return;
            }
            foreach (Breakdown breakdown in breakdowns)
            {
                breakdown.Dispose();
            }
        }
    }
}
