/*
 * Instructor identity with fingerprint data, a photo texture, contact and id fields, and a Reset.
 */
using UnityEngine;
namespace TellaDor
{
    public interface IInstructor : IFingerPrintInfo {
        string Name { get; set; }
        string ID { get; set; }
        Texture2D _Photo { get; set; }
        void Reset();

        string CPF { get; set; }

        string Email { get; set; }

        string CIP { get; set; }
    }
}
