using System;
using System.Xml.Serialization;

/// <summary>
/// An event of the exercise sent to the server at the end of the session (EVENTS): its id ("000"),
/// the time it happened ("mm:ss") and its localized text. The subclasses fill them.
/// </summary>
[Serializable]
public class EventHistory {
    [XmlElement("ID")]
    public string Id { get; set; }

    [XmlElement("TIME")]
    public string Time { get; set; }

    [XmlElement("BODY")]
    public string Body { get; set; }

    public EventHistory() {

    }

    /// <summary>
    /// An event raised by a vehicle breakdown
    /// </summary>
    protected EventHistory(VehicleDynamics.Breakdown.Breakdown breakdown) {

    }
}
