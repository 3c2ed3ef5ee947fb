/*
 * Holds fingerprint data as FIR text plus base64 JPG and WSQ images.
 */
namespace TellaDor
{
    public interface IFingerPrintInfo
    {
        string FingerprintTextFIR { get; set; }

        string FingerprintBase64JPG { get; set; }

        string FingerprintBase64WSQ { get; set; }
    }
}
