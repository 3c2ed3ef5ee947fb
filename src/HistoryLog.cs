using System;
using System.Xml.Serialization;
using TellaDor.Services;
using TellaDor.Services.Infraction;

/// <summary>
/// An infraction of the exercise sent to the server at the end of the session (INFRACTION_ERRORS): its id ("000"),
/// the time it was committed ("mm:ss") and its localized text.
/// </summary>
[Serializable]
public class HistoryLog {
    [XmlElement("ID")]
    public string Id { get; set; }

    [XmlElement("TIME")]
    public string Time { get; set; }

    [XmlElement("BODY")]
    public string Body { get; set; }

    public HistoryLog() {

    }
    public HistoryLog (InfractionEventData infraction, float time, ILocalizationService localization) {
        Id = ((int)infraction.Id).ToString ("000");
        TimeSpan timeSpan = TimeSpan.FromSeconds (time);
        Time = string.Format ("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
        Body = localization.Get (infraction.LocutionKey);
    }
    public override string ToString () {
        return string.Format ("[HistoryLog: Id={0}, Time={1}, Body={2}]", Id, Time, Body);
    }
}
