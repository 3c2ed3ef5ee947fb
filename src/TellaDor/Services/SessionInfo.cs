namespace TellaDor.Services
{
    /// <summary>
    /// Header of a recorded session: when it was driven, by whom, in which scenery and with which vehicle.
    /// Read from a replay file's header or from a line of the remote folder's Info.txt (sid;date;hour;student;scenery;vehicle)
    /// </summary>
    public class SessionInfo
    {
        public string SessionID { get; private set; }

        public string Date { get; private set; }

        public string Hour { get; private set; }

        public string StudentName { get; private set; }

        public string Scenery { get; private set; }

        public string Vehicle { get; private set; }

        /// <summary>
        /// A session without header: its fields are empty
        /// </summary>
        public SessionInfo() : this(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty)
        {
        }

        public SessionInfo(string date, string hour, string studentName, string scenery, string vehicle)
        {
            Date = date;
            Hour = hour;
            StudentName = studentName;
            Scenery = scenery;
            Vehicle = vehicle;
        }

        public SessionInfo(string sessionID, string date, string hour, string studentName, string scenery, string vehicle)
            : this(date, hour, studentName, scenery, vehicle)
        {
            SessionID = sessionID;
        }
    }
}
