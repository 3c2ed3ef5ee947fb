namespace TellaDor.Services {
	/// <summary>
	/// Represents a service that can be used to display 
	/// a screen that does not belong to HUD. It uses a Sprite
	/// attached to a camera and never interferes with the HUD.
	/// Its intented for rare messages like fingerprint success
	/// </summary>
	public interface ISpecialScreenService:ISceneService {
		/// <summary>
		/// Position and size are passed on every call. optionals carries extra arguments that
		/// depend on the screen id.
		/// </summary>
		void ShowScreen(SpecialScreenID id, float xPos, float yPos, float width, float height, params object[] optionals);
		void HideScreen(SpecialScreenID id);
	}
}
