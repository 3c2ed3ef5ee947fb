namespace TellaDor.Services {
	/// <summary>
	/// Interface that must be implemented by global services in Tellador
	/// </summary>
	public interface IGlobalService: IService{
		
		/// <summary>
		/// This method must ensure that the service is ready to use, and no other service
		/// has need to be ready before the current one.
		/// All global services interfaces must include the IGlobalService interface, in order to be included in
		/// the initialization green scene flow
		/// </summary>
		void GlobalInitialization ();
	}
}
