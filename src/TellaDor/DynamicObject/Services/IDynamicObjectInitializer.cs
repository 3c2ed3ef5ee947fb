using TellaDor.Cargo;
using Tellador.DynamicObject.Descriptors;

namespace Tellador.DynamicObject.Services
{
    /// <summary>
    /// A part of a dynamic object that is initialized once the object is created: from the descriptor it was placed
    /// from, or, when created on demand, with the way it notifies that its cargo moved.
    /// </summary>
    public interface IDynamicObjectInitializer
    {
        void Initialize(BaseDynamicObjectDescriptor descriptor);

        void Initialize(CargoMovedNotificationMode notificationMode);
    }
}
