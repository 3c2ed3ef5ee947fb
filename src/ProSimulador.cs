/*
 * Declares Cdecl imports from the WebServices/ProSimuladorCOM native library: sendSOAPMessage
 * returns a raw IntPtr that callers marshal themselves, and sendLog passes six strings.
 */
using System.Runtime.InteropServices;
using System;

#pragma warning disable 0414 // Unused fields

public class ProSimulador
{
   [DllImport("WebServices/ProSimuladorCOM", CallingConvention = CallingConvention.Cdecl)]
   public static extern IntPtr sendSOAPMessage(string request);

   [DllImport("WebServices/ProSimuladorCOM", CallingConvention = CallingConvention.Cdecl)]
   public static extern void sendLog(string serialNumber, string hwid, string title, string message, string timeStamp, string tag);
}
