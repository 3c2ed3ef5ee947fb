using TellaDor.Services.Infraction;
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using IO;
using TellaDor;
using TellaDor.Enumerates.Products;

namespace TellaDor
{
    /// <summary>
    /// Student profile read and written as XML; only Photo, Name, GenderCode, AgeCode, ZIP and ID
    /// are serialized, and the fingerprint, CPF, CIP and Email values live in memory only.
    /// </summary>
    public class BaseStudent : IStudent, IFingerPrintInfo
    {

        [XmlIgnore]
        private Texture2D _PhotoTexture;
        
        [XmlIgnore]
        private string _Name;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseStudent"/> class.
        /// </summary>
        public BaseStudent()
        {
        }
        
        /// <summary>
        /// Gets or sets the photo.
        /// </summary>
        /// <value>The photo.</value>
        [XmlIgnore]
        public Texture2D PhotoTexture
        {
            get { return _PhotoTexture; }
            set { _PhotoTexture = value; }
        }

		/// <summary>
		/// Gets or sets the photo of the student.
		/// </summary>
		/// <value>The photo.</value>
		[XmlElement("STUDENT_PICTURE")]
        public string Photo
        {
            get;
            set;
        }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		[XmlElement("STUDENT_NAME")]
        public string Name
        {
            // A null or empty name is replaced by "-" and stored, so this getter never returns
            // null or empty, and XML written after Reset holds "-".
            get
            {
                if (string.IsNullOrEmpty(_Name))
                {
                    _Name = "-";
                }

                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        [XmlIgnore]
        public GenderEnum Gender
        {
            // Only "1" reads as FEMALE; "0", null and any other code read as MALE.
            get
            {
                switch(GenderCode)
                {
                    case "0":
                        {
                            return GenderEnum.MALE;
                        }
                    case "1":
                        {
                            return GenderEnum.FEMALE;
                        }
                    default:
                        {
                            return GenderEnum.MALE;
                        }
                }
            }
            set
            {
                // Underlying value 0 is stored as "0" and every other value as "1".
                if ((int)value==0)
                {
                    GenderCode = "0";
                }
                else
                {
                    GenderCode = "1";
                }
            }
        }

        /// <summary>
		/// Gets or sets the gender.
		/// </summary>
		/// <value>The gender.</value>
		[XmlElement("STUDENT_GENDER")]
        public string GenderCode
        {
            get;
            set;
        }



        [XmlIgnore]
        public int Age
        {
            get 
            {
                // Reading Age writes "0" back into AgeCode when it is empty, so a read changes the
                // serialized value; a non-numeric code makes int.Parse throw FormatException.
                if(string.IsNullOrEmpty(AgeCode))
                {
                    AgeCode = "0";
                }
                return int.Parse(AgeCode); 
            }
            set { AgeCode = value.ToString(); }
        }


		/// <summary>
		/// Gets or sets the age.
		/// </summary>
		/// <value>The age.</value>
		[XmlElement("STUDENT_AGE")]
        public string AgeCode
        {
            get;set;
        }

		/// <summary>
		/// Gets or sets the zip.
		/// </summary>
		/// <value>The zip.</value>
		[XmlElement("STUDENT_POSTAL_CODE")]
        public string ZIP
        {
            get;set;
        }

        /// <summary>
        /// Data in FIR format
        /// </summary>
        [XmlIgnore]
        public string FingerprintTextFIR
        {
            get; set;
        }
        /// <summary>
        /// Fingerprint image in JPG format, Base64 encoded
        /// </summary>
        [XmlIgnore]
        public string FingerprintBase64JPG
        {
            get; set;
        }

        /// <summary>
        /// Fingerprint in WSQ format, Base64 encoded
        /// </summary>
        [XmlIgnore]
        public string FingerprintBase64WSQ
        {
            get;set;
        }

        /// <summary>
        /// CPF from student associated
        /// </summary>
        [XmlIgnore]
        public string CPF
        {
            get; set;
        }

        /// <summary>
        /// CIP from student associated
        /// </summary>
        [XmlIgnore]
        public string CIP
        {
            get; set;
        }

        /// <summary>
        /// Email from student associated
        /// </summary>
        [XmlIgnore]
        public string Email
        {
            get; set;
        }


        /// <summary>
        /// ID from Student associated with the profile
        /// </summary>
        [XmlElement("STUDENT_ID")]
        public string ID
        {
            get; set;
        }


        /// <summary>
        /// Resets this instance.
        /// </summary>
        public virtual void Reset()
        {
            // Returns the profile to defaults: ID "-1", age 0, gender MALE, everything else empty;
            // Name is stored empty but reads back as "-".
            FingerprintTextFIR = string.Empty;
            FingerprintBase64WSQ = string.Empty;
            FingerprintBase64JPG = string.Empty;
            ID = "-1";
            Name = string.Empty;
            Age = 0;
            Gender = GenderEnum.MALE;
            ZIP = string.Empty;
            Photo = string.Empty;
            CPF = string.Empty;
            Email = string.Empty;
            CIP = string.Empty;

            // Destroying the texture through Unity releases the engine-side object, which dropping
            // the reference alone does not do.
            if (PhotoTexture != null)
            {
                UnityEngine.Object.Destroy(PhotoTexture);
            }

            PhotoTexture = null;
        }

        /// <summary>
        /// Copies only the six serialized profile fields; fingerprints, CPF, Email, CIP and
        /// PhotoTexture on the destination are left untouched. A BaseStudent origin with an empty
        /// name arrives as "-".
        /// </summary>
        public static void CloneStudent(IStudent studentDestiny, IStudent studentOrigin)
        {
            studentDestiny.ID = studentOrigin.ID;
            studentDestiny.Name = studentOrigin.Name;
            studentDestiny.Age = studentOrigin.Age;
            studentDestiny.Gender = studentOrigin.Gender;
            studentDestiny.ZIP = studentOrigin.ZIP;
            studentDestiny.Photo = studentOrigin.Photo;
        }

        public override string ToString()
        {
            // The photo text is never printed, only whether one is present.
            return string.Format("[StudentProfile: Photo={0}, Name={1}, Gender={2}, Age={3}, ZIP={4}, FingerprintTextFIR={5}, FingerprintBase64JPG={6}, FingerprintBase64WSQ={7}, ID={8}, CPF={9}, Email={10}, CIP={11}]", string.IsNullOrEmpty(Photo) ? "No Foto" : "Truncated PNG", Name, Gender, Age, ZIP, FingerprintTextFIR, FingerprintBase64JPG, FingerprintBase64WSQ, ID, CPF, Email, CIP);
        }
    }
}
