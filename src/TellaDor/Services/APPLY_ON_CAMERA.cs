/*
 * Camera targets; PI, PO and CLONE_IN_POS are aliases that share values with the first three.
 */
namespace TellaDor.Services
{
	public enum APPLY_ON_CAMERA
	{
		PI_CAMERA,
		PO_CAMERA,
		BOTH,
		PI = PI_CAMERA,
		PO = PO_CAMERA,
		CLONE_IN_POS = BOTH
	}
}
