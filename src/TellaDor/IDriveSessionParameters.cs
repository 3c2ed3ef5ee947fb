/*
 * A titled collection of HUD parameter values looked up by button id. The Add overloads accept
 * several value types, and entries can be fetched, removed, cleared and counted.
 */
using TellaDor.HUD;

namespace TellaDor
{
    public interface IDriveSessionParameters {
        string title { get; set; }
        string description { get; set; }

        void Add(HUDParameterValue paramValue);
        void Add(int buttonId, string value);
        void Add(int buttonId, int value);
        void Add(int buttonId, float value);
        void Add(int buttonId, double value);
        void Add(int buttonId, string literal, string value, string description);
        void Remove(int buttonId);
        HUDParameterValue Get(int buttonId);
        void Clear();
        int Count();
    }
}
