/*
 * Disposable scene service contract that writes persistent objects out as traces.
 */
namespace TellaDor.Services {
	
	public interface IPersistentService: ISceneService, System.IDisposable {
		void WriteTrace(IPersistent data);
	}

}
