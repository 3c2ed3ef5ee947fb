namespace TellaDor.Services
{
	public enum APPLY_ON_CAMERA
	{
		PI_CAMERA,
		PO_CAMERA,
		BOTH
	}
}
