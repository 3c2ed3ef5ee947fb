/*
 * Callback carrying a single boolean ceiling state.
 */
namespace TellaDor.Services
{
	public delegate void CeilingChanged(bool value);
}
