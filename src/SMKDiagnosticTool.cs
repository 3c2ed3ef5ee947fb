/*
 * Parses the XML reply of a diagnostic check, applies each reported parameter to
 * DiagnosticParameters and decides which return codes count as success.
 * ReadCheckParametersResponse walks the XML with a streaming reader. It remembers the last element
 * name so that each text node goes to the field it belongs to. It hands every completed PARAMETER
 * to SetParameter. isOK compares a code against a fixed success list.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;
using SMKsocratesCOMDLL;
using TellaDor.Configuration;
using TellaDor.Configuration.Configurators;
using TellaDor.Exceptions;
using TellaDor.Log;
using System.Xml.Serialization;

#region Diagnostic Tool
public static class SMKDiagnosticTool
{
        [DllImport("WebServices/SMK_Diagnostic_Tool", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr checkParameters();


    public static int ReadCheckParametersResponse(string response)
    {
        // Stays -777 when the XML holds no RETURN_CODE text.
        int returnCode = -777;
        string currentTag = "";
        string parameterName = "";
        int parameterState = 0;

        XmlReader reader = XmlReader.Create(new StringReader(response));
        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element: // The node is an element.
                    currentTag = reader.Name;
                    break;
                case XmlNodeType.EndElement:
                    string name = reader.Name;

                    if (name == "PARAMETER")
                    {
                        // Name and state keep their last values, so a PARAMETER without its own
                        // STATE reuses the previous one.
                        SetParameter(parameterName, parameterState);
                    }
                    break;
                case XmlNodeType.Text:
                    string texto = reader.Value;
                    switch (currentTag)
                    {
                        case "RETURN_CODE":
                            // Int32.Parse throws on non-numeric text, which ends the parse.
                            returnCode = Int32.Parse(texto);
                            break;
                        case "NAME":
                            parameterName = texto;
                            break;
                        case "STATE":
                            parameterState = Int32.Parse(texto);
                            break;
                        case "DESCRIPTION":
                            break;
                    }
                    // Cleared so that text is matched only to the element that directly encloses
                    // it.
                    currentTag = "";
                    break;
            }
        }

        AuthenticationWebServices.SetReturnMessage("");

        reader.Close();
        
        return returnCode;
    }

    private static void SetParameter(string name, int state)
    {
        // Only CONNECTION is acted on, and other names are ignored. State 0 marks the internet
        // down, 1 marks it up, and any other value, e.g. 2, throws.
        if (name == "CONNECTION")
        {
            switch (state)
            {
                case 0:
                    DiagnosticParameters.SetIsInternetOK(false);
                    break;
                case 1:
                    DiagnosticParameters.SetIsInternetOK(true);
                    break;
                default:
                    throw new Exception("Invalid state " + state + " in parameter " + name);
            }
        }
    }

    private static readonly int[] okErrorCodes = new int[]{ 0 };

    /// <summary>
    /// True only for codes listed in okErrorCodes, so 0 gives true and -777 gives false.
    /// </summary>
    public static bool isOK(int errorCode)
    {
        
        for(int i = 0; i < okErrorCodes.Length; i ++)
        {
            if (okErrorCodes[i] == errorCode)
            {
                return true;
            }
        }
        return false;

    }
}
#endregion
