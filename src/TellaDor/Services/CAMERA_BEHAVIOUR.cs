namespace TellaDor.Services {
	/// <summary>
	/// Use this for define your behaviour. Needs to attach the behaviour in AWSCamera.
	/// {@link AWSCamera}
	/// </summary>
	public enum CAMERA_BEHAVIOUR
	{
		/// <summary>
		/// Numbering starts at 1, so default(CAMERA_BEHAVIOUR) is 0 and names no behaviour.
		/// </summary>
		PARENT = 1,
		SMOOTH_FOLLOW = 2,
		ORBITAL = 3,
		FREE = 4,
		BEZIER = 5,
		SECURITY_CAMERA = 6,
		CLONE_TRANSFORM = 7,
		SIM_DRIVER = 8,
        PARENT_FOLLOW = 9,
        BUCKET_FOLLOW = 10,
        SIM_DRIVER_DETACHED = 11,
        FORK_FOLLOW = 12,
        VR = 13,
        ROTATING_SEAT = 14
    }
}
