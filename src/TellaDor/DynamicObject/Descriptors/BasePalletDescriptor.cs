using TellaDor.Cargo;
using UnityEngine;

namespace Tellador.DynamicObject.Descriptors
{
    /// <summary>
    /// Where a pallet is placed in the scene, and how it notifies that its cargo was moved.
    /// </summary>
    public abstract class BasePalletDescriptor : BaseDynamicObjectDescriptor
    {
        [SerializeField]
        private CargoMovedNotificationMode cargoNotificationMode;

        public CargoMovedNotificationMode CargoNotificationMode => cargoNotificationMode;
    }
}
