/*
 * Contract for objects that expose a persistent representation as a string.
 */
namespace TellaDor.Services {
	public interface IPersistent {
		string PersistentRepresentation { get;}
	}
}
