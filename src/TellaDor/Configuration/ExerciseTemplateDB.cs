/*
 * Holds exercise templates keyed by Id, and reads or writes them as an XML array under an
 * ExercisesDB root element. Configuration loads one file per exercise name and keeps the template
 * whose Id matches that name.
 */
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{    
    public class ExerciseTemplateDB
    {
        private readonly Dictionary<string, ExerciseTemplate> _exerciseTemplates;
        public ExerciseTemplateDB()
        {
            _exerciseTemplates = new Dictionary<string, ExerciseTemplate>();
        }

        public ExerciseTemplateDB(Dictionary<string, ExerciseTemplate> exerciseTemplates)
        {
            // The given dictionary itself is kept, so later changes made through either reference
            // show up in both.
            this._exerciseTemplates = exerciseTemplates;
        }
        public ExerciseTemplate GetTemplate(string id)
        {
            if (_exerciseTemplates.ContainsKey(id))
            {
                return _exerciseTemplates[id];
            }

            return null;
        }

        public ExerciseTemplate GetTemplate()
        {
            if (_exerciseTemplates.Count > 0)
            {
                // Returns whichever template the dictionary enumerates first, or null when it is
                // empty.
                return _exerciseTemplates.Values.ToArray()[0];
            }
            
            return null;
        }

        public void AddTemplate(ExerciseTemplate template)
        {
            // A template whose Id is already present is ignored, so the first one added stays.
            if (_exerciseTemplates.ContainsKey(template.Id))
            {
                return;
            }

            _exerciseTemplates.Add(template.Id, template);
        }

        public bool RemoveTemplate(string id)
        {
            return _exerciseTemplates.Remove(id);
        }

        public bool RemoveTemplate(ExerciseTemplate template)
        {
            return _exerciseTemplates.Remove(template.Id);
        }

        public static ExerciseTemplateDB LoadExerciseTemplateFile(string exerciseTemplateFilePath, bool isTmExercise)
        {
            ExerciseTemplate[] templates;
            // Plain XML is read in the editor and for TM exercise files. Otherwise the file is
            // decrypted to a string before deserializing.
            if (Application.isEditor || isTmExercise)
            {
                var stream = new FileStream(exerciseTemplateFilePath, FileMode.Open);
                templates =
                    (ExerciseTemplate[])
                    new XmlSerializer(typeof(ExerciseTemplate[]), new XmlRootAttribute() { ElementName = "ExercisesDB" }).Deserialize(stream);
                stream.Close();
            }
            else
            {
                var streamReader = new StringReader(Encryption.ReadEncryptedFile_ToString(exerciseTemplateFilePath));
                templates =
                    (ExerciseTemplate[])
                    new XmlSerializer(typeof(ExerciseTemplate[]), new XmlRootAttribute() { ElementName = "ExercisesDB" }).Deserialize(streamReader);
                streamReader.Close();
            }

            var exerciseTemplates = new Dictionary<string, ExerciseTemplate>(templates.Length);
            for (int i = 0; i < templates.Length; i++)
            {
                ExerciseTemplate t = templates[i];
                // Dictionary.Add throws on two templates with the same Id, so such a file fails to
                // load.
                exerciseTemplates.Add(t.Id, templates[i]);
            }

            return new ExerciseTemplateDB(exerciseTemplates);
        }

        public static void SaveExerciseTemplateFile(ExerciseTemplateDB db, string configFilePath)
        {
            // Writes plain XML in every case, with no encryption step, and overwrites any existing
            // file.
            var stream = new FileStream(configFilePath, FileMode.Create);
            var objectSerializer = new XmlSerializer(typeof(ExerciseTemplate[]), new XmlRootAttribute() { ElementName = "ExercisesDB" });
            objectSerializer.Serialize(stream, db._exerciseTemplates.Select(obj => obj.Value).ToArray());
            stream.Flush();
            stream.Close();
        }
    }
}
