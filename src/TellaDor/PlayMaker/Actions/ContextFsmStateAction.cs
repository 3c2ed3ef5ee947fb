/*
 * Collects PlayMaker actions that read from or write to the shared simulator context. The abstract
 * base gets the context service and configuration from Zenject and routes OnEnter to
 * ExecuteContextOperation, so each subclass only supplies that operation. Subclasses clear context
 * data and copy editor-bound FSM values into the current student, the instructor, the simulator
 * info or named variables. Others read variables back into FSM variables, wrap context data in new
 * HUD screen-data objects, or branch on the student ID. Each operation ends by calling Finish, so
 * the action completes on entry.
 */
using HutongGames.PlayMaker;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Interop;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// OnEnter here is what invokes ExecuteContextOperation, so a subclass that overrides OnEnter
    /// must call it itself.
    /// </summary>
    public abstract class ContextFsmStateAction : FsmStateAction
    {
        [Inject]
        protected IContextService ContextService;

        [Inject]
        protected IConfiguration Configuration;

        protected IInterOpResult result;

        public abstract void ExecuteContextOperation();

        public override void OnEnter()
        {
            ExecuteContextOperation();
        }
    }

    /// <summary>
    /// Fsm Action to Check Student ID as New Student
    /// </summary>
    [ActionCategory("SMK ContextService")]
    [Tooltip("Check Student ID as Invited")]
    public class CheckStudentIdAction : ContextFsmStateAction
    {
        public FsmEvent NewStudentEvent;
        public FsmEvent RegisteredStudentEvent;
        public FsmEvent GuestStudentEvent;

        public override void ExecuteContextOperation()
        {
            // The student ID is a string parsed as an integer. An empty or non-numeric ID makes
            // int.Parse throw before any event is fired.
            int id = int.Parse(ContextService.CurrentStudent.ID);
            // Example: ID "0" fires NewStudentEvent, "42" fires RegisteredStudentEvent, and "-1"
            // fires GuestStudentEvent.
            if (id == 0)
            {
                Fsm.Event(NewStudentEvent);
            }
            else if (id > 0)
            {
                Fsm.Event(RegisteredStudentEvent);
            }
            else
            {
                Fsm.Event(GuestStudentEvent);
            }

            Finish();
        }
    }

    /// <summary>
    /// Fsm Action to Clear/Reset the Simulator Context
    /// </summary>
    [ActionCategory("SMK ContextService")]
    [Tooltip("Clear all data from context")]
    public class ContextClear : ContextFsmStateAction
    {
        public override void ExecuteContextOperation()
        {
            ContextService.Clear();
            Finish();
        }
    }

    /// <summary>
    /// Clear Exercise
    /// </summary>
    [ActionCategory("SMK ContextService")]
    [Tooltip("Clear exercise stored in context")]
    public class ContextExerciseClear : ContextFsmStateAction
    {
        [Inject]
        private Services.TrainingManager.ITrainingManagerGlobalService tmService;

        public override void ExecuteContextOperation()
        {
            // The training manager is cleared first. Statistics are cleared through a
            // null-conditional call and then set to null, so a missing statistics object is not an
            // error.
            tmService.Clear();
            ContextService.CurrentExerciseStatistics?.Clear();
            ContextService.CurrentExerciseStatistics = null;
            // Infractions are reset only when present. The ExerciseID, SessionID and ExerciseType
            // variables are cleared after that.
            if(ContextService.ExerciseInfractions != null)
            {
                ContextService.ExerciseInfractions = null;
            }
            
            ContextService.ClearVariable("ExerciseID");
            ContextService.ClearVariable("SessionID");
            ContextService.ClearVariable("ExerciseType");
            Finish();
        }
    }

    [ActionCategory("SMK ContextService")]
    [Tooltip("Clear exercise params from context")]
    public class ContextExerciseParamClear : ContextFsmStateAction
    {
        /// <summary>
        /// This is narrower than ContextExerciseClear: it drops only the statistics and SessionID.
        /// ExerciseID, ExerciseType, infractions and the training manager are left untouched.
        /// </summary>
        public override void ExecuteContextOperation()
        {
            ContextService.CurrentExerciseStatistics?.Clear();
            ContextService.CurrentExerciseStatistics = null;

            ContextService.ClearVariable("SessionID");
            Finish();
        }
    }

    [ActionCategory("SMK ContextService")]
    [Tooltip("Convert exercise parameters stored in context to screendata")]
    public class ContextExercisesParamsToScreenData : ContextFsmStateAction
    {
        public FsmObject ScreenDataContainer;
        public override void ExecuteContextOperation()
        {
            // A new screen-data object is created on every entry and placed in
            // ScreenDataContainer. It carries the current exercise configuration and the original
            // parameters from the context.
            HUD.HUDExerciseConfirmScreenData data = UnityEngine.ScriptableObject.CreateInstance<HUD.HUDExerciseConfirmScreenData>();
            data.ExerciseConfiguration = ContextService.CurrentExerciseConfiguration;
            data.Params = ContextService.OriginalExerciseParameteres;
            ScreenDataContainer.Value = data;
            Finish();
        }
    }

    [ActionCategory("SMK ContextService")]
    [Tooltip("Convert exercise Statistics stored in context to screendata")]
    public class ContextExercisesStatisticsToScreenData : ContextFsmStateAction
    {
        public FsmObject ScreenDataContainer;

        public override void ExecuteContextOperation()
        {
            // A fresh statistics screen-data object is created on each entry and holds whatever
            // statistics the context currently has, including null.
            HUD.HUDExcerciseStatisticsScreenData data = UnityEngine.ScriptableObject.CreateInstance<HUD.HUDExcerciseStatisticsScreenData>();
            data.Stats = ContextService.CurrentExerciseStatistics;
            ScreenDataContainer.Value = data;
            Finish();
        }
    }

    [ActionCategory("SMK InfoScreen")]
    [Tooltip("Sets positioning and display screen")]
    public partial class ContextScreenInformation : ContextFsmStateAction
    {
        public bool background;
        public FsmObject ScreenDataContainer;
        public FsmObject StatisticsScreenData;
        public FsmObject EndResults;
        public override void ExecuteContextOperation()
        {
            HUD.HUDInfoScreenData data = UnityEngine.ScriptableObject.CreateInstance<HUD.HUDInfoScreenData>();
            data.background = background;
            data.position = posX;
            // Both values are read with as-casts, so an FSM object of another type leaves the
            // matching field null instead of throwing.
            data.statsScreenData = (StatisticsScreenData.Value as HUD.HUDExcerciseStatisticsScreenData);
            data.exerciseResults = (EndResults.Value as ExerciseResult);
            ScreenDataContainer.Value = data;
            Finish();
        }
    }

    [ActionCategory("SMK ContextService")]
    [Tooltip("Clear the context variable")]
    public class ContextVariableClean : ContextFsmStateAction
    {
        public string contextVariable;
     
        public override void ExecuteContextOperation()
        {
            // Clears whichever context variable name is typed into contextVariable in the editor.
            ContextService.ClearVariable(contextVariable);
            Finish();
        }
    }


    /// <summary>
    /// Fsm Action to Get variable from context
    /// </summary>
    [ActionCategory("SMK ContextService")]
    [Tooltip("Get variable from context")]
    public class GetContextBoolVariableAction : ContextFsmStateAction
    {
        public string variableName;
        public FsmBool variableValue;

        public override void ExecuteContextOperation()
        {
            // The value returned by the context service for that name is copied as is into the FSM
            // bool.
            bool value = ContextService.GetVariableValue<bool>(variableName);
            variableValue.Value = value;
            Finish();
        }
    }

    /// <summary>
    /// Fsm Action to Get variable from context
    /// </summary>
    [ActionCategory("SMK ContextService")]
    [Tooltip("Get variable from context")]
    public class GetContextStringVariableAction : ContextFsmStateAction
    {
        public string variableName;
        public FsmString variableValue;

        public override void ExecuteContextOperation()
        {
            string value = ContextService.GetVariableValue<string>(variableName);
            // A missing string variable falls back to the AuthenticationType configuration value,
            // whatever variableName was asked for.
            if (value == null)
            { 
                value = Configuration.GetStrValue("AuthenticationType");
            }
            variableValue.Value = value;
            Finish();
        }
    }

    /// <summary>
    /// Set Confirmed Registration param
    /// </summary>
    [ActionCategory("SMK ContextService")]
    [Tooltip("Set Confirmed Registration param in context")]
    public class SetContextConfirmedRegistrationAction : ContextFsmStateAction
    {
        [UIHint(UIHint.FsmString)]
        public FsmString ConfirmedRegistrationValue;

        public override void ExecuteContextOperation()
        {
            // Stores the FSM string under the fixed key ConfirmedRegistration.
            ContextService.SetVariableValue<string>("ConfirmedRegistration", ConfirmedRegistrationValue.Value);
            Finish();
        }
    }

    [ActionCategory("SMK ContextService")]
    [Tooltip("Set CPF code in context")]
    public class SetContextCPFInfo : ContextFsmStateAction
    {
        public bool IsStudentCPFCode;

        [UIHint(UIHint.FsmString)]
        public FsmString CPFStringContainer;

        public override void ExecuteContextOperation()
        {
            // The flag chooses the target: true writes the CPF to the current student, false to
            // the current instructor.
            if (IsStudentCPFCode)
            {
                ContextService.CurrentStudent.CPF = CPFStringContainer.Value;
            }
            else
            {
                ContextService.CurrentInstructor.CPF = CPFStringContainer.Value;
            }
            Finish();
        }
    }

    /// <summary>
    /// Set Exercise Params
    /// </summary>
    [ActionCategory("SMK ContextService")]
    [Tooltip("Set exercise parameters in context")]
    public class SetContextExercisesParamAction : ContextFsmStateAction
    {
        public FsmObject ExerciseParameterToStoreIn;

        public override void ExecuteContextOperation()
        {
            // The FSM object is cast directly, so a value that is not an IExerciseConfiguration
            // throws InvalidCastException. A valid value is stored under Exercise_Configuration.
            ContextService.SetVariableValue<IExerciseConfiguration>("Exercise_Configuration", (IExerciseConfiguration)ExerciseParameterToStoreIn.Value);
            Finish();
        }
    }

    /// <summary>
    /// Set/Store Simulator Information as info retrieved from SimulatorInfoManager plugin
    /// </summary>
    [ActionCategory("SMK ContextService")]
    [Tooltip("Set Simulator info in context")]
    public class SetContextSimulatorInfo : ContextFsmStateAction
    {
        [UIHint(UIHint.FsmObject)]
        public FsmObject SimulatorInfo;

        public override void ExecuteContextOperation()
        {
            // Only a SimulatorInfo value is stored. Any other value leaves the context unchanged,
            // but the action still finishes.
            if (ObjectUtil.IsNotNull(SimulatorInfo) && SimulatorInfo.Value is TellaDor.Services.SimulatorInfo)
            {
                ContextService.CurrentSimulatorInfo = (TellaDor.Services.SimulatorInfo)SimulatorInfo.Value;
                // Besides the object itself, its HWID, serial number and IP are copied into
                // separate string variables so other actions can read them by name.
                ContextService.SetVariableValue<string>("Simulator_HWID", ((TellaDor.Services.SimulatorInfo)SimulatorInfo.Value).HWID);
                ContextService.SetVariableValue<string>("Simulator_Serial_Number", ((TellaDor.Services.SimulatorInfo)SimulatorInfo.Value).SerialNumber);
                ContextService.SetVariableValue<string>("Simulator_IP", ((TellaDor.Services.SimulatorInfo)SimulatorInfo.Value).IP);
            }
            Finish();
        }
    }

    /// <summary>
    /// Fsm Action to Set variable to context
    /// </summary>
    [ActionCategory("SMK ContextService")]
    [Tooltip("Set variable to context")]
    public class SetContextStringVariableAction : ContextFsmStateAction
    {
        public string variableName;
        public FsmString variableValue;

        public override void ExecuteContextOperation()
        {
            // Writes the FSM string's current value under variableName, replacing any earlier
            // value for that name.
            ContextService.SetVariableValue<string>(variableName, variableValue.Value);
            Finish();
        }
    }

    /// <summary>
    /// Set Fingerprint Info of the user
    /// </summary>
    [ActionCategory("SMK ContextService")]
    [Tooltip("Set fingerprint info in context")]
    public class SetContextFingerprintInfo : ContextFsmStateAction
    {
        public bool IsStudentFingerPrint;

        [UIHint(UIHint.Variable)]
        public FsmString FingerprintTextFIR;

        [UIHint(UIHint.Variable)]
        public FsmString FingerprintBase64WSQ;

        [UIHint(UIHint.Variable)]
        public FsmString FingerprintBase64JPG;


        public override void ExecuteContextOperation()
        {
            // All three fingerprint fields go to the same person, chosen by IsStudentFingerPrint.
            // They are never split between student and instructor.
            if (IsStudentFingerPrint)
            {
                ContextService.CurrentStudent.FingerprintTextFIR = FingerprintTextFIR.Value;
                ContextService.CurrentStudent.FingerprintBase64WSQ = FingerprintBase64WSQ.Value;
                ContextService.CurrentStudent.FingerprintBase64JPG = FingerprintBase64JPG.Value;
            }
            else
            {
                ContextService.CurrentInstructor.FingerprintTextFIR = FingerprintTextFIR.Value;
                ContextService.CurrentInstructor.FingerprintBase64WSQ = FingerprintBase64WSQ.Value;
                ContextService.CurrentInstructor.FingerprintBase64JPG = FingerprintBase64JPG.Value;
            }
            Finish();
        }
    }
}
