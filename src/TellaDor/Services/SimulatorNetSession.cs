namespace TellaDor.Services {
	/// <summary>
	/// Class that holds network session information for a simulator.
	/// </summary>
	public class SimulatorNetSession {
		/// <summary>
		/// Gets or sets the network address.
		/// If not assigned in the constructor, during deserialization
		/// this will be null until assigned by the services.
		/// </summary>
		public string Address { get; set; }
		public string Port { get; set; }
		public IStudent Student { get; set; }
		public string Status { get; set; }

		public string SerialNumber { get; set; }

		// the index of the item in the currently displayed collection
		// this is not really an Id, it's intended to be the value at the item's row
		public int RowIndex { get; set; }
		/// <summary>
		/// Not set by either constructor, so it starts at 0.
		/// </summary>
		public float LastTimeStamp;

		/// <summary>
		/// Supplies a new BaseStudent, so Student is never null when this constructor is used.
		/// </summary>
		public SimulatorNetSession(string address, string port, string status, string serialNumber) : this(address, port, new BaseStudent(), status, serialNumber) { }

		public SimulatorNetSession(string address, string port, IStudent student, string status, string serialNumber) {
			Address = address;
			Port = port;
			Student = student;
			Status = status;
			SerialNumber = serialNumber;
		}

		public override string ToString() {
			// Address and Port are joined with a colon; Student is printed through its own
			// ToString.
			return string.Format("[SimulatorNetSession: Address={0}:{1}, Student={2}]", Address, Port, Student);
		}
	}
}
