/// <summary>
/// Carries an infraction id, its category id and a locution string as public fields.
/// </summary>
public class InfractionNetData {
    public int infractionId;
    public int categoryId;
    public string locution;
}
