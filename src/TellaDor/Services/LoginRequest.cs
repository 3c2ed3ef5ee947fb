/*
 * Login request that XmlSerializer writes as a LOGIN_REQUEST root. It holds paired student and
 * instructor credential fields, each mapped to its own element, plus authentication, software and
 * product type codes. SimulatorInfo, nested under SIM_INFO, holds serial number, HWID and IP
 * strings and is reused by the logout and session messages. Both types have a ToString that lists
 * every field on one line.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Services
{
    [XmlRoot("LOGIN_REQUEST")]
    public class LoginRequest
    {

        /// <summary>
        /// If this is null, no SIM_INFO element is written, because XmlSerializer skips null
        /// reference members by default.
        /// </summary>
        [XmlElement("SIM_INFO")]
        public SimulatorInfo simInfo;

        [XmlElement("STUDENT_FINGERPRINT")]
        public string StudentFingerprint;

        [XmlElement("INSTRUCTOR_FINGERPRINT")]
        public string InstructorFingerprint;

        [XmlElement("STUDENT_BIO")]
        public string StudentBIO;

        [XmlElement("INSTRUCTOR_BIO")]
        public string InstructorBIO;

        [XmlElement("STUDENT_WSQ")]
        public string StudentWSQ;

        [XmlElement("INSTRUCTOR_WSQ")]
        public string InstructorWSQ;

        [XmlElement("STUDENT_CPF")]
        public string StudentCPF;

        [XmlElement("INSTRUCTOR_CPF")]
        public string InstructorCPF;

        [XmlElement("STUDENT_EMAIL")]
        public string StudentEmail;

        [XmlElement("INSTRUCTOR_EMAIL")]
        public string InstructorEmail;

        [XmlElement("STUDENT_CIP")]
        public string StudentCIP;

        [XmlElement("INSTRUCTOR_CIP")]
        public string InstructorCIP;

        [XmlElement("AUTHENTICATION_TYPE")]
        public string AuthenticationType;

        [XmlElement("SW_TYPE")]
        public string SWType;

        [XmlElement("PRODUCT_TYPE")]
        public string ProductType;

        [XmlElement("CONFIRMED_REGISTRATION")]
        public string ConfirmedRegistration;

        public override string ToString()
        {
            return string.Format("[LoginMessage: simInfo={0}, StudentFingerprint={1}, InstructorFingerprint={2}, StudentBIO={3}, InstructorBIO={4}, StudentWSQ={5}, InstructorWSQ={6}, StudentCPF={7}, InstructorCPF={8}, StudentEmail={9}, InstructorEmail={10}, StudentCIP={11}, InstructorCIP={12}, AuthenticationType={13}, SWType={14}, ProductType={15}, ConfirmedRegistration={16}]",
                simInfo, StudentFingerprint, InstructorFingerprint, StudentBIO, InstructorBIO, StudentWSQ, InstructorWSQ, StudentCPF, InstructorCPF, StudentEmail, InstructorEmail, StudentCIP, InstructorCIP, AuthenticationType, SWType, ProductType, ConfirmedRegistration);
        }
    }

    public class SimulatorInfo : ScriptableObject
    {
        [XmlElement("SERIAL_NUMBER")]
        public string SerialNumber;

        [XmlElement("HWID")]
        public string HWID;

        [XmlElement("SIM_IP")]
        public string IP;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances when it
        /// reads SIM_INFO.
        /// </summary>
        public SimulatorInfo()
        {
        }

        /// <summary>
        /// Copies the three values exactly as given, with no validation.
        /// </summary>
        public SimulatorInfo(string serialNumber, string hWID, string iP)
        {
            SerialNumber = serialNumber;
            HWID = hWID;
            IP = iP;
        }

        public override string ToString()
        {
            return string.Format("[SimulatorInfo: SerialNumber={0}, HWID={1}, IP={2}]", SerialNumber, HWID, IP);
        }
    }

}
