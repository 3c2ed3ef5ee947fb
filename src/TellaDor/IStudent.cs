/*
 * Student profile with fingerprint data. The photo appears both as a string and as a texture, and
 * gender and age appear both as codes and as typed values.
 */
using UnityEngine;

namespace TellaDor
{

    public interface IStudent : IFingerPrintInfo {
        string Photo { get; set; }
        string Name { get; set; }
        string GenderCode { get; set; }
        string AgeCode { get; set; }
        string ZIP { get; set; }
        string ID { get; set; }
        string CPF { get; set; }
        string Email { get; set; }
        string CIP { get; set; }
        Texture2D PhotoTexture { get; set; }
        GenderEnum Gender { get; set; }
        int Age { get; set; }
        void Reset();
    }

}
