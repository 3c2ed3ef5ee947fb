namespace VehicleDynamics
{
	/// <summary>
	/// Starts unmounted. Mount sets the flag to the given value, so it also unmounts.
	/// </summary>
	public class Kickstand : IKickstand
	{
		public bool IsMounted
		{
			get;
			private set;
		}

		public Kickstand()
		{
			IsMounted = false;
		}

		public void Mount(bool isMounted)
		{
			IsMounted = isMounted;
		}
	}
}
