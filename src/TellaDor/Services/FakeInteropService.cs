using TellaDor.Configuration;
using TellaDor.Services.Interop;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public class FakeInteropService : IInteropService
    {
        public const string CONFIG_INITIAL_LOGIN_RESULT_FILE_PATH = "";
        /// <summary>
        /// Key looked up among the override params to find the login file path; see GetPathForKey.
        /// </summary>
        public const string CONFIG_LOGIN_RESULT_FILE_PATH = "FakeLogin";
        public const string CONFIG_LOGOUT_RESULT_FILE_PATH = "";
        public const string CONFIG_BEGIN_CLASS_RESULT_FILE_PATH = "";
        public const string CONFIG_END_CLASS_RESULT_FILE_PATH = "";
        public const string CONFIG_BEGIN_EXERCISE_RESULT_FILE_PATH = "";
        public const string CONFIG_END_EXERCISE_RESULT_FILE_PATH = "";
        public const string CONFIG_SAVE_PICTURE_RESULT_FILE_PATH = "";

        /// <summary>
        /// Zenject fills this by field injection when a List&lt;Param&gt; is bound and otherwise
        /// leaves it null, a case GlobalInitialization handles.
        /// </summary>
        [InjectOptional]
        private List<Param> _overrideParams;
        /// <summary>
        /// Built only in GlobalInitialization and read by GetPathForKey without a null check, so
        /// initialization has to come before Login.
        /// </summary>
        private Dictionary<string, Param> _overrideValuesOfKeys;

        [Inject]
        private IConfiguration _configuration;

        [Inject]
        IContextService _context;

        private string m_ROOT_XML_INITIAL_LOGIN_TAG;
        private bool _IsServiceReady;

        public string ROOT_XML_INITIAL_LOGIN_TAG { get => m_ROOT_XML_INITIAL_LOGIN_TAG; set => m_ROOT_XML_INITIAL_LOGIN_TAG = value; }
        /// <summary>
        /// Full type name, for example TellaDor.Services.FakeInteropService.
        /// </summary>
        public string ServiceName => GetType().ToString();
        public bool IsServiceReady => _IsServiceReady;

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public event InteropOperationResult OnInteropResult;

        /// <summary>
        /// One result instance shared by every SendNotification call, so subscribers receive the
        /// same object each time.
        /// </summary>
        private IInterOpResult result = new InterOpResult(0, "Message OK");

        

        public void Dispose()
        {
        }

        public IConnectionManager ConnectionManager => null;

        public void GlobalInitialization()
        {
            // A new dictionary on each call, so repeated initialization drops earlier overrides
            // before the list is applied again.
            _overrideValuesOfKeys = new Dictionary<string, Param>();

            Debug.Log("Overriding parameters from gameobject");
            if (_overrideParams != null)
            {
               foreach (Param param in _overrideParams)
               {
                    Debug.Log($"Set new value [{param.key}] = [{param.value}] - [{param.values}]");
                    // Indexer assignment, so a later Param with the same key replaces the earlier
                    // one instead of throwing as Add would.
                    _overrideValuesOfKeys[param.key] = param;
               }
            }

            // The flag is set before the event fires, so handlers that read IsServiceReady already
            // see true.
            _IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public FakeInteropService([InjectOptional] List<Param> pathParams)
        {
        }

        public void CheckSystem()
        {
            SendNotification();
        }

        /// <summary>
        /// Cached login result; it stays null until the first Login call builds it.
        /// </summary>
        LoginInteropResult _beginSessionResult;

        public void Login()
        {
            // Only the first call builds the result and writes the fake student; later calls raise
            // the same cached object again.
            if(_beginSessionResult == null)
            {
                // With no override for FakeLogin this resolves to Application.dataPath followed by
                // /configuration/fakes/login.xml; here the path is only written to the log.
                var loginFilePath = GetPathForKey(CONFIG_LOGIN_RESULT_FILE_PATH);

                Debug.Log("Loading fake file for BeginSession [" + loginFilePath + "]");

                // Creates a ficticious return.
                _beginSessionResult = new LoginInteropResult(0, "result_ok");

                // Sets a fake student
                _context.CurrentStudent.AgeCode = "35";
                _context.CurrentStudent.ID = "ID-20023112";
                _context.CurrentStudent.Name = "menu_guest";
                _context.CurrentStudent.ZIP = "";

                var ctxData = 
                    ScriptableObject.CreateInstance<FreePracticeScreenData>();

                // Uses the first ProductExercises entry as a key into ExerciseTemplatesDB, so
                // configuration needs at least one product exercise whose key exists in that
                // database.
                ctxData.ExerciseConfiguration = new ExerciseConfiguration(_configuration.ExerciseTemplatesDB[_configuration.ProductExercises[0]]);

                _beginSessionResult.PayLoad = ctxData;
            }

            // Raised on every call, including calls that reuse the cache; with no subscribers
            // nothing happens.
            OnInteropResult?.Invoke(_beginSessionResult);
        }

        public void Logout()
        {
            SendNotification();
        }

        public void BeginExercise()
        {
            SendNotification();
        }

        public void EndExercise(IExerciseResult exerciseResults)
        {
            SendNotification();
        }

        public void SendUserPhoto(IStudent student)
        {
            SendNotification();
        }

        public void InitialLogin()
        {
            SendNotification();
        }

        private void SendNotification()
        {
            // The null-conditional invoke means calls made before anyone subscribes are dropped
            // without effect.
            OnInteropResult?.Invoke(result);
        }

        private string GetPathForKey(string key)
        {
            var strOut = string.Empty;

            // A key without an override falls back to the same login.xml path, whatever key was
            // asked for.
            if (_overrideValuesOfKeys.ContainsKey(key))
            {
                strOut = _overrideValuesOfKeys[key].value;
            }
            else
            {
                strOut = Application.dataPath + "/configuration/fakes/login.xml";
            }
            return strOut;
        }

        public void Register(WS ws)
        {
        }

        public void ExerciseInfoRequest()
        {
            SendNotification();
        }
    }
}
