/*
 * Lets a type register its own bindings into a Zenject DiContainer.
 */
using Zenject;

namespace TellaDor.Configuration
{
    public interface IBindingDefinition
    {
        void Bind(DiContainer container);
    }

}
