/*
 * Enumerates dynamic interactive object kinds; CONE is the only member.
 */
namespace TellaDor.Cargo{
    public enum DynamicInteractuableObjects {
        CONE
    }
}
