/*
 * Wraps a native licensing library behind three web-service calls (check-sim, hardware id, serial
 * number), then parses each XML reply into its own flat string dictionary that the getters read
 * from. The usual order is to call CheckSim, GetHWID or GetSerial, pass the returned XML to the
 * matching Read...Response method, and only then query values, because the getters only see what a
 * previous read stored. When the configuration key Configuration_EnableWebservices is "0", fixed
 * XML replies are returned and the native library object is never created. WriteCheckSimRequest
 * builds the request XML passed to CheckSim.
 */
using TellaDor.Configuration;
using TellaDor.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// This package contains the class that can access the cerberus dll and read/write/save the information from the parameters
    /// It generates the main request for Check Sim
    /// </summary>
    public class Cerberus : ICerberus
    {
        #region Members

        /// <summary>
        /// Written into the request's TIME_OUT element, so the request always carries "3".
        /// </summary>
        private const int timeOut = 3; //3 seconds
        /// <summary>
        /// Never set to true in this class, so SAVE_LOG is always written as "false".
        /// </summary>
        private bool saveLog = false;

        private IConfiguration configuration;

        /// <summary>
        /// Each dictionary holds only one reply type and is never cleared, so keys from earlier
        /// reads stay until a later reply repeats and overwrites them.
        /// </summary>
        private Dictionary<string, string> CheckSimParameters;
        private Dictionary<string, string> SerialNumberParameters;
        private Dictionary<string, string> HWIDParameters;

        private SMKCerberusSRA.Net.Cerberus _cerberin;
        /// <summary>
        /// Created on first access rather than in the constructor, so in the "0" configuration the
        /// native object is never built.
        /// </summary>
        private SMKCerberusSRA.Net.Cerberus Cerberin
        {
            get
            {
                // If creation threw, the field stays null and the next access tries again.
                if (_cerberin == null)
                {
                    try
                    {
                        _cerberin = new SMKCerberusSRA.Net.Cerberus();
                    }
                    catch (Exception e)
                    {
                        string description = "Cerberus: SMKCerberusSRA.Net.Cerberus creation failed.";
                        Debug.LogException(new SMKException(32, 5, description + "\n" + e.ToString()));
                        Debug.LogError(description);
                        // Logged twice and then rethrown as SMKException code 32, subcode 5, so
                        // callers of CheckSim, GetHWID or GetSerial see this exception type when
                        // the library cannot be created.
                        throw new SMKException(32, 5, description + "\n" + e.ToString());
                    }
                }
                return _cerberin;
            }
        } //Cerberus library

        /// <summary>
        /// Return codes treated as success by isOK and isOKNoActive; any other code, including the
        /// -777 from ReadResponse, counts as failure.
        /// </summary>
        private readonly int[] okErrorCodes = new int[] { 0, 1 };

        #endregion

        #region Constructor

        public Cerberus(IConfiguration configuration)
        {
            this.configuration = configuration;
            CheckSimParameters = new Dictionary<string, string>();
            SerialNumberParameters = new Dictionary<string, string>();
            HWIDParameters = new Dictionary<string, string>();
        }

        #endregion

        #region Web Services

        /// <summary>
        /// Executes the Cerberus Web Service CheckSim.
        /// </summary>
        /// <param name="request">CheckSim request xml</param>
        /// <returns>CheckSim response xml</returns>
        public string CheckSim(string request) 
        {
            // Only the exact string "0" turns on the fixed replies; any other value, including one
            // the configuration cannot find, goes to the native library.
            if (configuration.GetStrValue("Configuration_EnableWebservices") == "0")
            {
                return "<CHECK_SIM_RESPONSE><AGXLicense>foo</AGXLicense><ACTIVE>true</ACTIVE><DOWNLOAD>true</DOWNLOAD><UPDATE>true</UPDATE><CLOSE>0</CLOSE><AUTHENTICATION_TYPE>0</AUTHENTICATION_TYPE>" +
                    "<SVN_SIM_URL>svn://svn.example/repository/branches/preproduction</SVN_SIM_URL><SVN_SIM_REVISION>-1</SVN_SIM_REVISION><SVN_SIM_USERNAME>svn_user</SVN_SIM_USERNAME><SVN_SIM_PASSWORD>SVN_PASSWORD_PLACEHOLDER</SVN_SIM_PASSWORD>" +
                    "<SVN_EXT_URL>false</SVN_EXT_URL><SVN_EXT_REVISION>150</SVN_EXT_REVISION><SVN_EXT_USERNAME>###(5 characters)###</SVN_EXT_USERNAME><SVN_EXT_PASSWORD>###(5 characters)###</SVN_EXT_PASSWORD>" +
                    "<SIM_INFO><SERIAL_NUMBER>Unity_Editor_SN</SERIAL_NUMBER><HWID>PDNTF00WD6DIK8</HWID><SIM_IP>192_168_1_122</SIM_IP><TEST_MODE></TEST_MODE></SIM_INFO>" +
                    "<BATCH>del \"C:\\Simulators\\SimescarCorePreproduction\\Launcher_Data\\SVN.log\"</BATCH><INTERNAL_VERSION>2</INTERNAL_VERSION><RETURN_CODE>0</RETURN_CODE><RETURN_MESSAGE>Transacción OK</RETURN_MESSAGE>" +
                    "<SW_TYPES><SW_TYPE_ID>0</SW_TYPE_ID><SW_TYPE_ID>1</SW_TYPE_ID><SW_TYPE_ID>2</SW_TYPE_ID><SW_TYPE_ID>3</SW_TYPE_ID><SW_TYPE_ID>4</SW_TYPE_ID><SW_TYPE_ID>5</SW_TYPE_ID><SW_TYPE_ID>6</SW_TYPE_ID><SW_TYPE_ID>7</SW_TYPE_ID><SW_TYPE_ID>8</SW_TYPE_ID><SW_TYPE_ID>9</SW_TYPE_ID><SW_TYPE_ID>10</SW_TYPE_ID></SW_TYPES>" +
                    "<CONFIG_PARAMETER></CONFIG_PARAMETER></CHECK_SIM_RESPONSE>";
            }
            // The reply is not parsed here; the caller must pass it to ReadCheckSimResponse before
            // any getter can see its values.
            return this.Cerberin.checkSim(request);
        }

        /// <summary>
        /// Executes the Cerberus Web Service GetHWID.
        /// </summary>
        /// <returns>GetHWID response xml</returns>
        public string GetHWID() 
        {
            if (configuration.GetStrValue("Configuration_EnableWebservices") == "0")
            {
                return "<GET_HWID_RESPONSE><HWID>CZC4501Q8M</HWID><RETURN_CODE>0</RETURN_CODE></GET_HWID_RESPONSE>";
            }
            return this.Cerberin.getHWID();
        }

        /// <summary>
        /// Executes the Cerberus Web Service GetSerial.
        /// </summary>
        /// <returns>GetSerial response xml</returns>
        public string GetSerial() 
        {
            if (configuration.GetStrValue("Configuration_EnableWebservices") == "0")
            {
                return "<GET_SERIAL_NUMBER_RESPONSE><SERIAL_NUMBER>smk_dev_user</SERIAL_NUMBER><HWID>UNITY_EDITOR_HWID</HWID><RETURN_CODE>0</RETURN_CODE></GET_SERIAL_NUMBER_RESPONSE>";
            }
            return this.Cerberin.getSerialNumber();
        }

        #endregion

        #region Response Validation

        /// <summary>
        /// Check if a response is OK or not base on its return code.
        /// </summary>
        /// <param name="errorCode">The error code from the response</param>
        /// <returns>isOK or not</returns>
        public bool isOK(int errorCode)
        {
            // Example: code 1 matches the second entry, so the result then depends on ACTIVE; code
            // 2 matches nothing and returns false without reading ACTIVE.
            for (int i = 0; i < okErrorCodes.Length; i++)
            {

                if (okErrorCodes[i] == errorCode)
                {
                    // A success code is still rejected unless the stored ACTIVE value parses as
                    // true, so ReadCheckSimResponse must have run first.
                    return this.IsExecutionAllowed();
                }
            }
            return false;
        }

        /// <summary>
        /// Check if a response is OK or not base on its return code. Without taking into account the value ACTIVE
        /// </summary>
        /// <param name="errorCode">The error code from the response</param>
        /// <returns>isOK or not</returns>
        public bool isOKNoActive(int errorCode)
        {
            // Same code check as isOK, but the result does not depend on the stored ACTIVE value.
            for (int i = 0; i < okErrorCodes.Length; i++)
            {

                if (okErrorCodes[i] == errorCode)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Access data

        /// <summary>
        /// Get a string value from CHECK_SIM_RESPONSE.
        /// </summary>
        /// <param name="key">Desired value</param>
        /// <returns></returns>
        public string GetStrParameter(string key)
        {
            try
            {
                // A missing key or a null key both land in the catch, so callers get an empty
                // string and never an exception.
                return CheckSimParameters[key];
            }
            catch (System.Exception)
            {
                Debug.Log("Cerberus: GetStrParameter failed. Value cannot be found for " + key + ". More info is included below:");
                return string.Empty;
            }
        }

        /// <summary>
        /// Get a bool value from CHECK_SIM_RESPONSE.
        /// </summary>
        /// <param name="key">Desired value</param>
        /// <returns></returns>
        public bool GetBoolParameter(string key)
        {
            try
            {
                // bool.Parse ignores case, so "true" and "True" both give true; any other text,
                // such as "1", or a missing key gives false.
                return bool.Parse(CheckSimParameters[key]);
            }
            catch (System.Exception)
            {
                Debug.Log("Cerberus: GetBoolParameter failed. Value cannot be found for " + key + " or it cannot be parsed. More info is included below:");
                return false;
            }
        }

        /// <summary>
        /// Get a int value from CHECK_SIM_RESPONSE.
        /// </summary>
        /// <param name="key">Desired value</param>
        /// <returns></returns>
        public int GetIntParameter(string key)
        {
            try
            {
                // Missing or non-numeric values give -1, which callers such as
                // GetAuthenticationType receive as an ordinary value.
                return int.Parse(CheckSimParameters[key]);
            }
            catch (System.Exception)
            {
                Debug.Log("Cerberus: GetIntParameter failed. Value cannot be found for " + key + " or it cannot be parsed. More info is included below:");
                return -1;
            }
        }

        /// <summary>
        /// Get CHECK_SIM_RESPONSE's RETURN_MESSAGE value.
        /// </summary>
        /// <returns>return_message</returns>
        public string GetReturnMessagefromCHECKSIM()
        {
            try
            {
                // Unlike the other getters, a missing RETURN_MESSAGE is reported as an error with
                // SMKException code 32, subcode 4.
                return CheckSimParameters["RETURN_MESSAGE"];
            }
            catch (System.Exception e)
            {
                string description = "Cerberus: GetReturnMessagefromCHECKSIM failed. Value cannot be found for RETURN_MESSAGE.";
                Debug.LogException(new SMKException(32, 4, description + "\n" + e.ToString()));
                Debug.LogError(description);
                return string.Empty;
            }
        }

        /// <summary>
        /// Get GET_HWID_RESPONSE's HWID value.
        /// </summary>
        /// <returns>hwid</returns>
        public string GetHWIDfromHWID()
        {
            try
            {
                // Reads the hardware-id reply's dictionary, so it stays empty until
                // ReadGetHWIDResponse has stored a HWID.
                return HWIDParameters["HWID"];
            }
            catch (Exception)
            {
                Debug.LogWarning("Cerberus: GetHWIDfromHWID failed. Value cannot be found for HWID.");
                return string.Empty;
            }
        }

        /// <summary>
        /// Get GET_HWID_RESPONSE's RETURN_MESSAGE value.
        /// </summary>
        /// <returns>return_message</returns>
        public string GetReturnMessagefromHWID()
        {
            try
            {
                return HWIDParameters["RETURN_MESSAGE"];
            }
            catch (Exception)
            {
                Debug.LogWarning("Cerberus: GetReturnMessagefromHWID failed. Value cannot be found for RETURN_MESSAGE.");
                return string.Empty;
            }
        }
        /// <summary>
        /// Get GET_SERIAL_NUMBER_RESPONSE's SERIAL_NUMBER value.
        /// </summary>
        /// <returns>serialnumber</returns>
        public string GetSerialNumberfromSerialNumber()
        {
            try
            {
                return SerialNumberParameters["SERIAL_NUMBER"];
            }
            catch (Exception)
            {
                Debug.LogWarning("Cerberus: GetSerialNumberfromSerialNumber failed. Value cannot be found for SERIAL_NUMBER.");
                return string.Empty;
            }
        }

        /// <summary>
        /// Get GET_SERIAL_NUMBER_RESPONSE's RETURN_MESSAGE value.
        /// </summary>
        /// <returns>return_message</returns>
        public string GetReturnMessagefromSerialNumber()
        {
            try
            {
                return SerialNumberParameters["RETURN_MESSAGE"];
            }
            catch (Exception)
            {
                Debug.LogWarning("Cerberus: GetReturnMessagefromSerialNumber failed. Value cannot be found for RETURN_MESSAGE.");
                return string.Empty;
            }
        }

        #endregion

        #region XML Reading and Writing

        /// <summary>
        /// Read the xml from CHECK_SIM_RESPONSE.
        /// </summary>
        /// <param name="response">The xml converted to string</param>
        /// <returns>return_code</returns>
        public int ReadCheckSimResponse(string response)
        {
            // The root names passed by the three readers are checked in ReadXML; the dictionary
            // chosen here decides which getters see the values.
            return ReadResponse("CHECK_SIM_RESPONSE", response, CheckSimParameters);
        }

        /// <summary>
        /// Read the xml from GET_SERIAL_NUMBER_RESPONSE.
        /// </summary>
        /// <param name="response">The xml converted to string</param>
        /// <returns>return_code</returns>
        public int ReadGetSerialNumberResponse(string response)
        {
            return ReadResponse("GET_SERIAL_NUMBER_RESPONSE", response, SerialNumberParameters);
        }

        /// <summary>
        /// Read the xml from GET_HWID_RESPONSE.
        /// </summary>
        /// <param name="response">The xml converted to string</param>
        /// <returns>return_code</returns>
        public int ReadGetHWIDResponse(string response)
        {
            return ReadResponse("GET_HWID_RESPONSE", response, HWIDParameters);
        }

        private int ReadResponse(string nodename, string response, Dictionary<string, string> parameters)
        {
            // Returned when RETURN_CODE is absent or cannot be parsed as an integer; it lies
            // outside okErrorCodes, so isOK treats it as failure.
            int returnCode = -777; //The information cannot be found in the node RETURN_CODE
            ReadXML(nodename, response, parameters);

            // Because dictionaries persist, if this reply was rejected by ReadXML but an earlier
            // one stored RETURN_CODE, that earlier code is returned.
            if (parameters.ContainsKey("RETURN_CODE"))
            {
                try
                {
                    //OK Execution status
                    return int.Parse(parameters["RETURN_CODE"]);
                }
                catch
                {
                    //Execution status failed
                    returnCode = -777;
                    string description = "Cerberus: ReadResponse failed. RETURN_CODE cannot be found for " + nodename + ".";
                    Debug.LogException(new SMKException(32, 3, description));
                    Debug.LogError(description);
                }
            }
            // Example: RETURN_CODE "0" returns 0 above; "abc" or no element at all ends here with
            // -777.
            return returnCode;
        }

        private void ReadXML(string nodename, string xmlSource, Dictionary<string, string> parameters)
        {
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, external entities and DTDs referenced by the reply are not fetched
            // while loading.
            xmldoc.XmlResolver = null;
            // Malformed XML throws from LoadXml; nothing here catches it, so it reaches the caller
            // of the Read...Response method.
            xmldoc.LoadXml(xmlSource);
            XmlNode node = xmldoc.DocumentElement;
            // A root named CHECKSIMNET4_RESPONSE is accepted whichever reader called, so its
            // values go into the caller's dictionary.
            if (nodename.Equals(node.Name) || node.Name.Equals("CHECKSIMNET4_RESPONSE"))
            {
                foreach (XmlNode child in node.ChildNodes)
                {

                    // Only element children are stored, keyed by tag name with their inner XML as
                    // the value, so nested markup stays as text.
                    if (child.NodeType == XmlNodeType.Element)
                    {
                        if (!parameters.ContainsKey(child.Name))
                        {
                            parameters.Add(child.Name, child.InnerXml);
                        }
                        else
                        {
                            Debug.Log("Cerberus: ReadXML failed. PARAMETER -" + child.Name + "- already exists with value -" + parameters[child.Name] + "- changed to: -" + child.InnerXml + "- .");
                            // A repeated tag name within a reply, or one kept from an earlier
                            // reply, is logged and replaced, so the last occurrence wins.
                            parameters[child.Name] = child.InnerXml;
                        }

                        // Special parse for block SIM_INFO
                        if (child.Name.Equals("SIM_INFO"))
                        {
                            // Children of SIM_INFO are also stored as top-level keys, so
                            // SERIAL_NUMBER and HWID inside it can be read with GetStrParameter,
                            // while SIM_INFO itself keeps its whole inner XML.
                            foreach (XmlNode simChild in child.ChildNodes)
                            {
                                if (!parameters.ContainsKey(simChild.Name))
                                {
                                    parameters.Add(simChild.Name, simChild.InnerXml);
                                }
                                else
                                {
                                    Debug.Log("Cerberus: ReadXML failed. PARAMETER -" + simChild.Name + "- already exists with value -" + parameters[simChild.Name] + "- changed to: -" + simChild.InnerXml + "- .");
                                    parameters[simChild.Name] = simChild.InnerXml;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // On a root mismatch nothing is stored and no exception is thrown; only
                // SMKException code 32, subcode 1 is logged.
                string description = "Cerberus: ReadXML failed. NodeName -" + nodename + "- does not match with root node -" + node.Name + "-.";
                Debug.LogException(new SMKException(32, 1, description));
                Debug.LogError(description);
            }
        }

        /// <summary>
        /// Generate the CHECK_SIM_REQUEST.
        /// </summary>
        /// <returns>request</returns>
        public string WriteCheckSimRequest()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Writing to a StringBuilder makes the writer declare the document as utf-16 in its
            // XML declaration.
            XmlWriter writer = XmlWriter.Create(stringBuilder);
            writer.WriteStartElement("CHECK_SIM_REQUEST");
            writer.WriteElementString("SOFTWARE_TYPE",  configuration.GetSoftwareType().ToString());
            writer.WriteElementString("TIME_OUT", timeOut.ToString());
            // bool.ToString gives "False"; lowercasing makes the element "false".
            writer.WriteElementString("SAVE_LOG", saveLog.ToString().ToLowerInvariant());
            writer.WriteElementString("SOFTWARE_VERSION", VersionReader.GetPublicVersion());
            writer.WriteElementString("INTERNAL_VERSION", VersionReader.GetInternalVersion());
            writer.WriteFullEndElement();
            // Closing flushes everything into the builder; the replace below would not see the
            // declaration before this.
            writer.Close();
            // Swaps "utf-16" for "utf-8" in the declaration text, so the request string announces
            // UTF-8.
            stringBuilder.Replace(System.Text.Encoding.Unicode.WebName, System.Text.Encoding.UTF8.WebName);
            return stringBuilder.ToString();
        }

        #endregion

        #region Getters

        public ContextParamKeys.AuthenticationType GetAuthenticationType()
        {
            try
            {
                var authentication = GetIntParameter("AUTHENTICATION_TYPE");
                // Stored 0 becomes BIOMETRY_AND_ID; other numbers are cast straight to the enum,
                // so a missing value arrives as -1 from GetIntParameter and is cast as-is.
                return authentication == 0 ? ContextParamKeys.AuthenticationType.BIOMETRY_AND_ID : (ContextParamKeys.AuthenticationType)authentication;
            }
            catch
            {
                return ContextParamKeys.AuthenticationType.BIOMETRY_AND_ID;
            }
        }

        public string GetAGXLicense()
        {
            try
            {
                // GetStrParameter already turns a missing key into an empty string.
                var agx = GetStrParameter("AGXLicense");
                return agx;
            }
            catch
            {
                return "";
            }
        }

        public bool isBatch()
        {
            try
            {
                // Parsed as a bool, so reply text that is not "true" or "false" gives false.
                return GetBoolParameter("BATCH");
            }
            catch (SMKException exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }

        public bool IsExecutionAllowed()
        {
            try
            {
                // Read by isOK; a missing or non-boolean ACTIVE means execution is not allowed.
                return GetBoolParameter("ACTIVE");
            }
            catch
            {
                return false;
            }
        }

        public bool IsUpdateAllowed()
        {
            try
            {
                // A missing or non-boolean UPDATE value means updates are not allowed.
                return GetBoolParameter("UPDATE");
            }
            catch
            {
                return false;
            }
        }



        #endregion


    }
}
