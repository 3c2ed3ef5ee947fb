namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// An infraction committed, as the infraction service notifies it to its subscribers
    /// </summary>
    public class InfractionEventData
    {
        public InfractionId Id { get; set; }

        public Category Category { get; set; }

        /// <summary>
        /// Localization key of the infraction's text
        /// </summary>
        public string LocutionKey { get; set; }
    }
}
