using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

namespace TellaDor.Exceptions
{
    /// <summary>
    /// Loads all error descriptions once, at construction. A missing or malformed file makes
    /// construction throw.
    /// </summary>
    public class ErrorResolver
    {
        private const string ERROR_ROOT_NODE_NAME = "ErrorDescriptions";

        /// <summary>
        /// GroupId_ErrorId: Description before exception
        /// </summary>
        private readonly Dictionary<string, ErrorDescriptor> errors;

        public ErrorResolver()
        {
            errors = Load(GetErrorDataPath());
        }

        /// <summary>
        /// If an error description is not found in the errors file, create a new ErrorDescriptor with logging,
        /// showing the exception messages and without interrupting any executions
        /// </summary>
        /// <param name="group">Group of the error. (Ex. 201, where 20 is the group and 1 is the code)</param>
        /// <param name="error">Code of the error. (Ex. 201, where 20 is the group and 1 is the code). </param>
        /// <param name="exceptionMessage">The details associated with an Exception. Most of the times 'ex.Message' from a try-catch,or just the message of a specific condition</param>
        /// <returns></returns>
        public ErrorDescriptor GetErrorDescriptor(int group, int error, string exceptionMessage)
        {
            // Group 20, error 1 gives key "20_1". It must match the key built in Load.
            var key = group + "_" + error;
            return GetErrorDescriptor(key, exceptionMessage);
        }

        /// <summary>
        /// If an error description is not found in the errors file, create a new ErrorDescriptor with logging,
        /// showing the exception messages and without interrupting any executions
        /// </summary>
        /// <param name="key">Group_ErrorCode. Ex. for group:20, error:1 => key: 20_1</param>
        /// <param name="exceptionMessage">The details associated with an Exception. Most of the times 'ex.Message' from a try-catch,or just the message of a specific condition</param>
        /// <returns></returns>
        public ErrorDescriptor GetErrorDescriptor(string key, string exceptionMessage)
        {
            if (errors.ContainsKey(key))
            {
                // Exact, case-sensitive match on the placeholder text.
                if (errors[key].ErrorMessage.Equals("{returnMessage}"))
                {
                    // The file's "{returnMessage}" stays for the next error of this key: this one shows its own reason
                    ErrorDescriptor descriptor = errors[key];
                    return new ErrorDescriptor(descriptor.GroupCode, descriptor.ErrorCode, exceptionMessage, descriptor.TechMessage, descriptor.MustLog, descriptor.MustInterrupExecution) { HiddenError = descriptor.HiddenError };
                }
                // The shared instance from the dictionary is returned, so changes made by a caller
                // affect later lookups.
                return errors[key];
            }
            // Fallback for unknown keys: group 0, code "0", logged, not interrupting, with the
            // caller's message as technical text.
            return new ErrorDescriptor(0, "0", "Error description not found in errors file", exceptionMessage, true, false);
        }

        /// <summary>
        /// Get System and developer path to correctly get the file. Autoselection correctly depends on the CORRECT Application.dataPath value.
        /// Hardcosded path fixes are added if Application.dataPath is not correctly used within unity allowable methods
        /// </summary>
        /// <returns>String with the correct path to successfully get errors XML file</returns>
        private string GetErrorDataPath()
        {
            string path = string.Empty;
            string paramRelativePath = "/configuration/errors/error_codes.xml";
            try
            {
                // The catch only handles ArgumentException. Any other exception from
                // Application.dataPath propagates.
                path = Application.dataPath;
            }
            catch (ArgumentException ae)
            {
                // Fallback directory used only when Application.dataPath throws.
                path = "D:/Users/jdoe/Desktop/Test Build/Output_Data";
                Debug.LogError(ae.Message);
                Debug.LogError("Application.dataPath can not be used in a development build inside a constructor. Hardcoded datapath: " + path + " will be used. Change this value in SMKLogger.GetErrorDataPath() if necessary");
            }
            // Example: "<dataPath>" becomes "<dataPath>/configuration/errors/error_codes.xml".
            return path + paramRelativePath;
        }

        /// <summary>
        /// Load an error file.
        /// </summary>
        /// <param name="path">path to the error file.</param>
        private Dictionary<string, ErrorDescriptor> Load(string path)
        {
            // FileStream throws if the file does not exist.
            FileStream stream = new FileStream(path, FileMode.Open);
            XmlSerializer serializer = new XmlSerializer(typeof(ErrorDescriptor[]), new XmlRootAttribute() { ElementName = ERROR_ROOT_NODE_NAME });
            var errorDescritors = (ErrorDescriptor[])serializer.Deserialize(stream);
            // ErrorCode is a string, so the key uses the file's exact text. "01" becomes "20_01",
            // which the int lookup for code 1 ("20_1") never finds. A duplicate group/code pair
            // makes ToDictionary throw.
            var errDescDictionary = errorDescritors.ToDictionary(item => item.GroupCode + "_" + item.ErrorCode, item => item);
            stream.Close();
            return errDescDictionary;
        }

    }
}
