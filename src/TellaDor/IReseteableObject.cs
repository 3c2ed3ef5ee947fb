/*
 * Marks objects that can be reset through one call.
 */
namespace TellaDor
{
	public interface IReseteableObject {
		void ResetObject ();
	}
}
