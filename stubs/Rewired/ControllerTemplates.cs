// Stand-in for Rewired's controller template interfaces (Rewired): the bases of the template interfaces
// in src/Rewired (IFlightPedalsTemplate), which declare what they hold.
namespace Rewired
{
    public interface IControllerTemplate
    {
    }

    public interface IControllerTemplateAxis
    {
    }
}
