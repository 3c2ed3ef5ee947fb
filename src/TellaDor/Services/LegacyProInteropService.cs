using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services;
using TellaDor.Services.Interop;
using TellaDor.Services.Statistics;
using SMKsocratesCOMDLL;
using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Interop server, using the legacy PRO WebService infrastructure meditated by the SMKsocratesCOM.dll
    /// </summary>
    public class LegacyProInteropService : IInteropService, IGlobalService, IService, IDisposable, ITickable
    {
        //Service name
        private const string SERVICE_NAME = "TellaDor.Services.LegacyProInteropService";

        /// <summary>
        /// Zenject fills these fields before it calls the [Inject] method OnDependenciesResolved,
        /// so that method can already read _configuration when it sets the mock flag and the
        /// timeout.
        /// </summary>
        [Inject]
        IConfiguration _configuration;
        [Inject]
        IContextService _context;
        /// <summary>
        /// Turns a group and code pair plus a detail text into the ErrorDescriptor whose message
        /// and interrupt flag are copied into the results for mock login or logout failures and for
        /// timeouts.
        /// </summary>
        [Inject]
        private ErrorResolver _errorResolver;

        /// <summary>
        /// Holds the full type name, which is the same text as SERVICE_NAME; it prefixes the begin
        /// and end exercise log lines.
        /// </summary>
        private readonly string logTag = typeof(LegacyProInteropService).ToString();

        // operations management
        private bool isOperationInProgress = false;
        /// <summary>
        /// Set by Tick when a reply is overdue and cleared by the next RegisterExecution. The login
        /// and logout handlers check it and drop a late reply, because Tick has already sent a
        /// timeout result for that request.
        /// </summary>
        private bool isOperationTimeout = false;
        /// <summary>
        /// Time.time, in seconds, at the last RegisterExecution; Tick measures the elapsed wait
        /// from it. Only one operation is tracked at a time, so a second request overwrites the
        /// stamp and type of the first.
        /// </summary>
        private float lastOperationTimeStamp = 0.0f;
        /// <summary>
        /// Its integer value becomes the error code of the timeout result that Tick sends, which is
        /// the only way that result tells which operation was pending.
        /// </summary>
        private INTEROP_EXECUTION_TYPE lastOperationType;

        // if true then we are on mock mode
        private bool fakeExecution = false;
        /// <summary>
        /// Seconds a real request may wait before Tick reports a timeout; read from
        /// Configuration_WebserviceTimeOut in OnDependenciesResolved.
        /// </summary>
        private float operationsTimeOut;

        /// <summary>
        /// Sends the exercise info SOAP message to the ws, or reads the mocked response in mock mode
        /// </summary>
        public void ExerciseInfoRequest()
        {
            // Only the ExerciseID held in the context is sent. One place that sets it is
            // BuildAndSentLoginInteropResult, when a login reply carries a scheduled exercise.
            ExerciseInfoRequest request = new ExerciseInfoRequest();
            request.ExerciseID = _context.GetVariableValue<string>("ExerciseID");
            string askSessionBeginRequest = XMLUtils.ConvertToString<ExerciseInfoRequest>(request);

            if (!fakeExecution)
            {
                // Starts the timeout clock under the SESSION_BEGIN type, so if this exercise-info
                // reply is overdue, Tick reports it with that type's code.
                RegisterExecution(INTEROP_EXECUTION_TYPE.SESSION_BEGIN);
                SMKsocratesCOMDLL.socratesSOAP soapRequest = new socratesSOAP();
                // The call returns without the reply; SocratesExerciseInfoResponse receives the
                // raw response text later and sends the result.
                soapRequest.sendSOAPMessage(askSessionBeginRequest, new SMKsocratesCOMDLL.SocratesRequestCompleted(SocratesExerciseInfoResponse));
                Debug.Log(askSessionBeginRequest);
            }
            else
            {
                try
                {
                    // Mock mode reads a canned reply and goes through the same context update and
                    // result builder as a real reply, so listeners see the same result shape.
                    ExerciseInfoResponse message = XMLUtils.ParseMessageFromFile<ExerciseInfoResponse>(FileNamesPaths.GetFakesPath() + "/ExerciseInfoResponse.xml");
                    _context.SetVariableValue<string>("TMFilePath", message.TMFilePath);
                    this.BuildAndSentExerciseInfoResult(message);
                }
                catch (Exception e)
                {
                    // In mock mode a missing or unreadable file is only logged. No result is sent,
                    // so listeners waiting on OnInteropResult get nothing for this request.
                    Debug.LogException(e);
                }
            }
        }

        private void BuildAndSentExerciseInfoResult(ExerciseInfoResponse responseMessage)
        {
            // ReturnCode is a string, and int.Parse throws on an empty or non-numeric value; in
            // the real path that lands in the handler's catch. Example: "0" gives ErrorCode 0 and
            // ErrorGroup 0, while "5" gives ErrorCode 5 and ErrorGroup 31.
            IInterOpResult interOpResult = new ExerciseInfoInteropResult(int.Parse(responseMessage.ReturnCode), responseMessage.ReturnMessage);
            interOpResult.ErrorCode = int.Parse(responseMessage.ReturnCode);
            interOpResult.ErrorGroup = interOpResult.ErrorCode != 0 ? 31 : 0;
            // The parsed reply rides along as PayLoad, so listeners can read its fields, such as
            // TMFilePath, straight from the result.
            interOpResult.PayLoad = responseMessage;
            this.SendNotification(interOpResult);
        }

        /// <summary>
        /// Handles the raw response for PRO ws request
        /// </summary>
        /// <param name="response">textual SOAP response message</param>
        private void SocratesExerciseInfoResponse(string response)
        {
            // Unlike the login and logout handlers, this one does not check isOperationTimeout, so
            // a reply that arrives after Tick's timeout result still produces a second result.
            Debug.Log("DLL Exercise Info Response. Message -->  " + response);
            try
            {
                var exerciseResponse = XMLUtils.ParseMessage<ExerciseInfoResponse>(response);
                Debug.Log(exerciseResponse);
                // TMFilePath is stored before the result is sent, so a listener that reacts to the
                // result can already read it from the context. If parsing fails, the context is
                // left unchanged.
                _context.SetVariableValue<string>("TMFilePath", exerciseResponse.TMFilePath);
                this.BuildAndSentExerciseInfoResult(exerciseResponse);
            }
            catch (Exception e)
            {
                // mapping exceptions to error codes                                                   
                int errorGroup = 31; // Exercice Info(31)
                int errorCode = 0;
                // Maps the exception type to a code within group 31: an InvalidOperationException
                // gives 3, and any other exception, such as the FormatException that int.Parse
                // raises for a non-numeric ReturnCode, gives 0.
                if (e is System.InvalidOperationException)
                {
                    errorCode = 3; // ServiceException
                }

                IInterOpResult interopResult = new ExerciseInfoInteropResult(errorCode, e.GetType().ToString() + " " + e.Message, true);
                interopResult.ErrorCode = errorCode;
                interopResult.ErrorGroup = errorGroup;
                this.SendNotification(interopResult);
            }

            // Cleared after both success and failure so that Tick stops timing. It is cleared even
            // if a newer request was registered after this one.
            isOperationInProgress = false;
        }

        /// <summary>
        /// Begin PRO or SMK exercise.
        /// </summary>
        public void BeginExercise()
        {
            // Copies student and instructor identity (ID, fingerprint text, CPF, email, CIP) from
            // the context. CurrentStudent and CurrentInstructor are read directly, so both must be
            // set before this call.
            SessionBeginRequestMessage beginExercise = new SessionBeginRequestMessage();
            beginExercise.SimulatorInfo = _context.CurrentSimulatorInfo;
            beginExercise.StudentID = _context.CurrentStudent.ID;
            beginExercise.InstructorID = _context.CurrentInstructor.ID;

            beginExercise.StudentFingerprint = _context.CurrentStudent.FingerprintTextFIR;
            beginExercise.InstructorFingerprint = _context.CurrentInstructor.FingerprintTextFIR;

            beginExercise.StudentCPF = _context.CurrentStudent.CPF;
            beginExercise.InstructorCPF = _context.CurrentInstructor.CPF;

            beginExercise.StudentEmail = _context.CurrentStudent.Email;
            beginExercise.InstructorEmail = _context.CurrentInstructor.Email;

            beginExercise.StudentCIP = _context.CurrentStudent.CIP;
            beginExercise.InstructorCIP = _context.CurrentInstructor.CIP;

            // Authentication type and product identifiers come from the same three configuration
            // keys that Login and EndExercise send.
            beginExercise.AuthenticationType = _configuration.GetStrValue("AuthenticationType");
            beginExercise.SWType = _configuration.GetStrValue("Product_Id");
            beginExercise.ProductType = _configuration.GetStrValue("Product_Key");
            beginExercise.ExerciseID = _context.GetVariableValue<string>("ExerciseID");
            // SessionID is whatever the context holds at this moment; the begin reply then
            // overwrites it with the server's value.
            beginExercise.SessionID = _context.GetVariableValue<string>("SessionID");
            
            // original exercise parameters
            beginExercise.ExerciseConfig = new ExerciseConfig(_context.OriginalExerciseParameteres);

            // The XML built here is what the COM object sends; in mock mode it is built but not
            // used.
            string askSessionBeginRequest = XMLUtils.ConvertToString<SessionBeginRequestMessage>(beginExercise);

            //If no Mock mode Enabled
            if (!fakeExecution)
            {
                // Starts timing before the send, so Tick can report a timeout even if the COM
                // object never calls back.
                RegisterExecution(INTEROP_EXECUTION_TYPE.SESSION_BEGIN);
                SMKsocratesCOMDLL.socratesSOAP soapRequest = new socratesSOAP();
                soapRequest.sendSOAPMessage(askSessionBeginRequest, new SMKsocratesCOMDLL.SocratesRequestCompleted(SocratesBeginSessionResponse));
                Debug.Log(logTag + " Session Begin Request");
            }
            else
            {
                try
                {
                    // The mock reply sets SessionID just as SocratesBeginSessionResponse does, but
                    // the result is sent without ErrorCode or ErrorGroup being set, even for a
                    // non-zero ReturnCode.
                    SessionBeginResponseMessage message = XMLUtils.ParseMessageFromFile<SessionBeginResponseMessage>(FileNamesPaths.GetFakesPath() + "/SessionBeginResponse.xml");
                    _context.SetVariableValue<string>("SessionID", message.SessionID);
                    // event communication
                    SendNotification(new BeginExerciseInteropResult(int.Parse(message.ReturnCode), message.ReturnMessage));
                }
                catch (Exception e)
                {
                    // As in the other exercise mocks, a failure here is only logged and no result
                    // is sent.
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// End the current selected exercise. Called by tellaDor at the end of the exercise process.
        /// </summary>
        /// <param name="exerciseResults">optional, results of the exercise, if call after a successful exercise</param>
        public void EndExercise(IExerciseResult exerciseResults)
        {
            // Carries the same identity and product fields as BeginExercise, plus the stored
            // SessionID, the session status and the begin and end times.
            SessionEndRequestMessage sessionEnd = new SessionEndRequestMessage();
            sessionEnd.SimulatorInfo = _context.CurrentSimulatorInfo;
            sessionEnd.StudentID = _context.CurrentStudent.ID;
            sessionEnd.InstructorID = _context.CurrentInstructor.ID;

            sessionEnd.StudentFingerprint = _context.CurrentStudent.FingerprintTextFIR;
            sessionEnd.InstructorFingerprint = _context.CurrentInstructor.FingerprintTextFIR;

            sessionEnd.StudentCPF = _context.CurrentStudent.CPF;
            sessionEnd.InstructorCPF = _context.CurrentInstructor.CPF;

            // This is the SessionID that the begin reply, real or mock, stored in the context.
            sessionEnd.SessionID = _context.GetVariableValue<string>("SessionID");

            sessionEnd.StudentEmail = _context.CurrentStudent.Email;
            sessionEnd.InstructorEmail = _context.CurrentInstructor.Email;

            sessionEnd.StudentCIP = _context.CurrentStudent.CIP;
            sessionEnd.InstructorCIP = _context.CurrentInstructor.CIP;

            sessionEnd.AuthenticationType = _configuration.GetStrValue("AuthenticationType");
            sessionEnd.SWType = _configuration.GetStrValue("Product_Id");
            sessionEnd.ProductType = _configuration.GetStrValue("Product_Key");

            // Session_Status and SessionBeginTime are sent as the strings they are in the context;
            // this method neither checks nor sets them.
            sessionEnd.Status = _context.GetVariableValue<string>("Session_Status");

            // adding the begin and end time for the session
            sessionEnd.BeginTime = _context.GetVariableValue<string>("SessionBeginTime");
            // End time is the local clock in year-month-day order with a 24-hour clock, down to
            // the second.
            sessionEnd.EndTime = string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now);

            // With a null argument the block below is skipped and ExerciseResults is left unset,
            // so the request carries only the session and identity fields.
            if (ObjectUtil.IsNotNull(exerciseResults))
            {
                // build SessionResult objects
                sessionEnd.ExerciseResults = new ExerciseResults();
                // Each field copies the statistic stored under its StatisticId header, or null
                // when the Statistics map lacks that key. Example: a run whose map holds
                // DrivingTime but no GearBack2Time header sends DrivingTime's value and a null
                // GearTimeB2. Each key is looked up twice, once by ContainsKey and once by the
                // indexer.
                sessionEnd.ExerciseResults.DistanceTraveled = exerciseResults.Statistics.ContainsKey(StatisticId.DistanceTraveled.Header) ? exerciseResults.Statistics[StatisticId.DistanceTraveled.Header] : null;
                sessionEnd.ExerciseResults.DrivingTime = exerciseResults.Statistics.ContainsKey(StatisticId.DrivingTime.Header) ? exerciseResults.Statistics[StatisticId.DrivingTime.Header] : null;
                sessionEnd.ExerciseResults.Speed = exerciseResults.Statistics.ContainsKey(StatisticId.AverageSpeed.Header) ? exerciseResults.Statistics[StatisticId.AverageSpeed.Header] : null;
                sessionEnd.ExerciseResults.Emissions = exerciseResults.Statistics.ContainsKey(StatisticId.AccumulateEmissions.Header) ? exerciseResults.Statistics[StatisticId.AccumulateEmissions.Header] : null;
                sessionEnd.ExerciseResults.Fuel = exerciseResults.Statistics.ContainsKey(StatisticId.AverageFuelConsumption.Header) ? exerciseResults.Statistics[StatisticId.AverageFuelConsumption.Header] : null;
                sessionEnd.ExerciseResults.Range = exerciseResults.Statistics.ContainsKey(StatisticId.Range.Header) ? exerciseResults.Statistics[StatisticId.Range.Header] : null;
                sessionEnd.ExerciseResults.Gears = exerciseResults.Statistics.ContainsKey(StatisticId.GearNumberOfChanges.Header) ? exerciseResults.Statistics[StatisticId.GearNumberOfChanges.Header] : null;
                sessionEnd.ExerciseResults.Clutches = exerciseResults.Statistics.ContainsKey(StatisticId.Clutches.Header) ? exerciseResults.Statistics[StatisticId.Clutches.Header] : null;
                sessionEnd.ExerciseResults.GasTime = exerciseResults.Statistics.ContainsKey(StatisticId.GasTime.Header) ? exerciseResults.Statistics[StatisticId.GasTime.Header] : null;
                sessionEnd.ExerciseResults.ClutchTime = exerciseResults.Statistics.ContainsKey(StatisticId.ClutchTime.Header) ? exerciseResults.Statistics[StatisticId.ClutchTime.Header] : null;
                sessionEnd.ExerciseResults.BrakeTime = exerciseResults.Statistics.ContainsKey(StatisticId.BrakeTime.Header) ? exerciseResults.Statistics[StatisticId.BrakeTime.Header] : null;
                sessionEnd.ExerciseResults.HandbrakeTime = exerciseResults.Statistics.ContainsKey(StatisticId.HandBrakeTime.Header) ? exerciseResults.Statistics[StatisticId.HandBrakeTime.Header] : null;
                sessionEnd.ExerciseResults.InchingPedalTime = exerciseResults.Statistics.ContainsKey(StatisticId.InchingPedalTime.Header) ? exerciseResults.Statistics[StatisticId.InchingPedalTime.Header] : null;
                sessionEnd.ExerciseResults.DeadmanPedalTime = exerciseResults.Statistics.ContainsKey(StatisticId.DeadManPedalTime.Header) ? exerciseResults.Statistics[StatisticId.DeadManPedalTime.Header] : null;
                sessionEnd.ExerciseResults.WrongGearShifts = exerciseResults.Statistics.ContainsKey(StatisticId.WrongGearShifts.Header) ? exerciseResults.Statistics[StatisticId.WrongGearShifts.Header] : null;

                // The gear-time fields cover GearBack2Time, GearBack1Time and Gear0Time through
                // Gear18Time, 21 fields in all; any header absent from the map gives null.
                sessionEnd.ExerciseResults.GearTimeB2 = exerciseResults.Statistics.ContainsKey(StatisticId.GearBack2Time.Header) ? exerciseResults.Statistics[StatisticId.GearBack2Time.Header] : null;
                sessionEnd.ExerciseResults.GearTimeB1 = exerciseResults.Statistics.ContainsKey(StatisticId.GearBack1Time.Header) ? exerciseResults.Statistics[StatisticId.GearBack1Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime0 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear0Time.Header) ? exerciseResults.Statistics[StatisticId.Gear0Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime1 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear1Time.Header) ? exerciseResults.Statistics[StatisticId.Gear1Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime2 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear2Time.Header) ? exerciseResults.Statistics[StatisticId.Gear2Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime3 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear3Time.Header) ? exerciseResults.Statistics[StatisticId.Gear3Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime4 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear4Time.Header) ? exerciseResults.Statistics[StatisticId.Gear4Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime5 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear5Time.Header) ? exerciseResults.Statistics[StatisticId.Gear5Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime6 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear6Time.Header) ? exerciseResults.Statistics[StatisticId.Gear6Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime7 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear7Time.Header) ? exerciseResults.Statistics[StatisticId.Gear7Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime8 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear8Time.Header) ? exerciseResults.Statistics[StatisticId.Gear8Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime9 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear9Time.Header) ? exerciseResults.Statistics[StatisticId.Gear9Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime10 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear10Time.Header) ? exerciseResults.Statistics[StatisticId.Gear10Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime11 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear11Time.Header) ? exerciseResults.Statistics[StatisticId.Gear11Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime12 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear12Time.Header) ? exerciseResults.Statistics[StatisticId.Gear12Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime13 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear13Time.Header) ? exerciseResults.Statistics[StatisticId.Gear13Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime14 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear14Time.Header) ? exerciseResults.Statistics[StatisticId.Gear14Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime15 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear15Time.Header) ? exerciseResults.Statistics[StatisticId.Gear15Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime16 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear16Time.Header) ? exerciseResults.Statistics[StatisticId.Gear16Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime17 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear17Time.Header) ? exerciseResults.Statistics[StatisticId.Gear17Time.Header] : null;
                sessionEnd.ExerciseResults.GearTime18 = exerciseResults.Statistics.ContainsKey(StatisticId.Gear18Time.Header) ? exerciseResults.Statistics[StatisticId.Gear18Time.Header] : null;

                // Mode Dozer - new fields
                sessionEnd.ExerciseResults.FuelRate = exerciseResults.Statistics.ContainsKey(StatisticId.FuelRate.Header) ? exerciseResults.Statistics[StatisticId.FuelRate.Header] : null;
                sessionEnd.ExerciseResults.AccumulatedConsumption = exerciseResults.Statistics.ContainsKey(StatisticId.AccumulatedConsumption.Header) ? exerciseResults.Statistics[StatisticId.AccumulatedConsumption.Header] : null;

                // Mode SnowCat - new fields
                sessionEnd.ExerciseResults.SnowVol = exerciseResults.Statistics.ContainsKey(StatisticId.SnowVol.Header) ? exerciseResults.Statistics[StatisticId.SnowVol.Header] : null;
                sessionEnd.ExerciseResults.MaxPitching = exerciseResults.Statistics.ContainsKey(StatisticId.MaxPitching.Header) ? exerciseResults.Statistics[StatisticId.MaxPitching.Header] : null;
                sessionEnd.ExerciseResults.MaxRolling = exerciseResults.Statistics.ContainsKey(StatisticId.MaxRolling.Header) ? exerciseResults.Statistics[StatisticId.MaxRolling.Header] : null;

                // Mode Wheel Loader Mining - new fields
                sessionEnd.ExerciseResults.SandGro = exerciseResults.Statistics.ContainsKey(StatisticId.SandUnloadedInGround.Header) ? exerciseResults.Statistics[StatisticId.SandUnloadedInGround.Header] : null;
                sessionEnd.ExerciseResults.SandDum = exerciseResults.Statistics.ContainsKey(StatisticId.SandUnloadedInDumper.Header) ? exerciseResults.Statistics[StatisticId.SandUnloadedInDumper.Header] : null;
                sessionEnd.ExerciseResults.RockGro = exerciseResults.Statistics.ContainsKey(StatisticId.RockUnloadedInGround.Header) ? exerciseResults.Statistics[StatisticId.RockUnloadedInGround.Header] : null;
                sessionEnd.ExerciseResults.RockDum = exerciseResults.Statistics.ContainsKey(StatisticId.RockUnloadedInDumper.Header) ? exerciseResults.Statistics[StatisticId.RockUnloadedInDumper.Header] : null;
                sessionEnd.ExerciseResults.MatCru = exerciseResults.Statistics.ContainsKey(StatisticId.MaterialUnloadedInCrusher.Header) ? exerciseResults.Statistics[StatisticId.MaterialUnloadedInCrusher.Header] : null;

                // wheel loader modifications
                sessionEnd.ExerciseResults.CargosMoved = exerciseResults.Statistics.ContainsKey(StatisticId.CargosMoved.Header) ? exerciseResults.Statistics[StatisticId.CargosMoved.Header] : null;
                sessionEnd.ExerciseResults.LiftDisplacement = exerciseResults.Statistics.ContainsKey(StatisticId.LiftTotalDisplacement.Header) ? exerciseResults.Statistics[StatisticId.LiftTotalDisplacement.Header] : null;

                // excavator modifications
                sessionEnd.ExerciseResults.WheelEulerAngle = exerciseResults.Statistics.ContainsKey(StatisticId.DirectiveWheelEuler.Header) ? exerciseResults.Statistics[StatisticId.DirectiveWheelEuler.Header] : null;

                // collision
                sessionEnd.ExerciseResults.CollisionAccelerationAverage = exerciseResults.Statistics.ContainsKey(StatisticId.CollisionAccelerationAverage.Header) ? exerciseResults.Statistics[StatisticId.CollisionAccelerationAverage.Header] : null;

                // cruise control speed
                sessionEnd.ExerciseResults.CruiseControlSpeed = exerciseResults.Statistics.ContainsKey(StatisticId.CruiseSpeed.Header) ? exerciseResults.Statistics[StatisticId.CruiseSpeed.Header] : null;

                // Engine
                sessionEnd.ExerciseResults.EngineIdle = exerciseResults.Statistics.ContainsKey(StatisticId.EngineIdle.Header) ? exerciseResults.Statistics[StatisticId.EngineIdle.Header] : null;
                sessionEnd.ExerciseResults.EngineInertia = exerciseResults.Statistics.ContainsKey(StatisticId.EngineInertia.Header) ? exerciseResults.Statistics[StatisticId.EngineInertia.Header] : null;

                // Events, infractions and goals are assigned directly rather than looked up in the
                // statistics map, so they are set whenever the argument is non-null.
                sessionEnd.ExerciseResults.events = exerciseResults.Events;
                sessionEnd.ExerciseResults.infractions = exerciseResults.Infractions;
                sessionEnd.ExerciseResults.goals = exerciseResults.Goals;
            }

            Debug.Log(logTag + " InteropService End Exercise Request");

            // this map maps expected subclass of the session end request with the xml node names. All other subclasses should be placed before this array.
            Type[] exceptionMap = { typeof(EfficiencyHistoryLog), typeof(EventHistoryLog), typeof(BreakdownHistoryLog), typeof(EnvironmentHistoryLog) };

            // call the serializer
            string endSessionRequest = XMLUtils.ConvertToString<SessionEndRequestMessage>(sessionEnd, exceptionMap);

            //If no Mock mode Enabled -> Call WS
            if (!fakeExecution)
            {
                // SESSION_END is registered only for the real call; its reply is handled by
                // SocratesEndSessionResponse.
                RegisterExecution(INTEROP_EXECUTION_TYPE.SESSION_END);
                SMKsocratesCOMDLL.socratesSOAP soapRequest = new socratesSOAP();
                soapRequest.sendSOAPMessage(endSessionRequest, new SMKsocratesCOMDLL.SocratesRequestCompleted(SocratesEndSessionResponse));
            }
            else // Use Xml response mocked
            {
                try
                {
                    SessionEndResponseMessage message = XMLUtils.ParseMessageFromFile<SessionEndResponseMessage>(FileNamesPaths.GetFakesPath() + "/SessionEndResponse.xml");
                    // The mock reply goes through BuildAndSentEndSessionResponse, so mock and real
                    // replies carry the same PayLoad and error fields.
                    BuildAndSentEndSessionResponse(message);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// The single channel through which replies, parse failures and timeouts reach listeners.
        /// The concrete result type tells which operation answered, except for timeouts and failed
        /// mock logouts, which arrive as a LoginInteropResult.
        /// </summary>
        public event InteropOperationResult OnInteropResult;

        /// <summary>
        /// Like the exercise-info handler, this one does not check isOperationTimeout before
        /// sending its result.
        /// </summary>
        private void SocratesBeginSessionResponse(string response)
        {
            Debug.Log("DLL Begin Exercise Response. Message -->  " + response);
            try
            {
                SessionBeginResponseMessage message = XMLUtils.ParseMessage<SessionBeginResponseMessage>(response);
                Debug.Log(message);
                // SessionID is stored before ReturnCode is checked, so an error reply also
                // overwrites the context value with whatever SessionID it carries.
                _context.SetVariableValue<string>("SessionID", message.SessionID);

                IInterOpResult interOpResult = new BeginExerciseInteropResult(int.Parse(message.ReturnCode), message.ReturnMessage);
                // Compares the raw string. "0" leaves ErrorCode and ErrorGroup unset, while "00"
                // parses to 0 yet still gets ErrorCode 0 and ErrorGroup 31.
                if (message.ReturnCode != "0")
                {
                    interOpResult.ErrorCode = int.Parse(message.ReturnCode);
                    interOpResult.ErrorGroup = 31;
                }
                SendNotification(interOpResult);
            }
            catch (Exception e)
            {
                // mapping exceptions to error codes
                int errorCode = e is System.InvalidOperationException ? 3 : 0; // ServiceException
                // InvalidOperationException maps to 3 and any other exception to 0, as in the
                // other handlers; the group here is always 31.
                IInterOpResult interopResult = new BeginExerciseInteropResult(errorCode, e.GetType().ToString() + " " + e.Message);
                interopResult.ErrorCode = errorCode;
                interopResult.ErrorGroup = 31;
                SendNotification(interopResult);
            }
            isOperationInProgress = false;
        }

        /// <summary>
        /// Shared by the real and mock end paths. Example: ReturnCode "12" gives ErrorCode 12 and
        /// ErrorGroup 31; "0" gives 0 and 0.
        /// </summary>
        void BuildAndSentEndSessionResponse(SessionEndResponseMessage sessionEndMessage){
            IInterOpResult iresult = new EndResult(int.Parse(sessionEndMessage.ReturnCode), sessionEndMessage.ReturnMessage);
            iresult.ErrorCode = int.Parse(sessionEndMessage.ReturnCode);
            iresult.ErrorGroup = iresult.ErrorCode != 0 ? 31 : 0;
            iresult.PayLoad = sessionEndMessage;

            SendNotification(iresult);
        }

        /// <summary>
        /// Parses the end reply. Parse errors and a non-numeric ReturnCode are caught and sent as
        /// an EndResult in group 31; there is no isOperationTimeout check here.
        /// </summary>
        private void SocratesEndSessionResponse(string response)
        {
            Debug.Log("DLL End Exercise Response. Message --> " + response);
            try
            {
                SessionEndResponseMessage message = XMLUtils.ParseMessage<SessionEndResponseMessage>(response);
                Debug.Log(message);

                BuildAndSentEndSessionResponse(message);
            }
            catch (Exception e)
            {
                // mapping exceptions to error codes
                int errorCode = e is System.InvalidOperationException ? 3 : 0; // ServiceException
                IInterOpResult iresult = new EndResult(errorCode, e.GetType().ToString() + " " + e.Message);
                iresult.ErrorCode = errorCode;
                iresult.ErrorGroup = 31;
                SendNotification(iresult);
            }

            isOperationInProgress = false;
        }


        /// <summary>
        /// Unified service interface
        /// Returns the communication manager reference for the service
        /// </summary>
        public IConnectionManager ConnectionManager
        {
            get
            {
                // Always null; this service works through the COM object, so callers of the
                // unified interface must not dereference this property.
                return null;
            }
        }

        /// <summary>
        /// Unified service interface
        /// Not supported by this service
        /// </summary>
        public void CheckSystem()
        {
            // Callers of the unified interface must expect NotSupportedException from this
            // service.
            throw new System.NotSupportedException();
        }

        ///<summary>
        /// Unified service interface - Pro class
        ///</summary>
        public event ServiceReady OnServiceReady;
        ///<summary>
        /// Never conected - Pro class
        ///</summary>
        public event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Built once by whichever of InitialLogin and Login runs first, then reused by both. Later
        /// changes to CurrentSimulatorInfo are not picked up.
        /// </summary>
        private Services.SimulatorInfo sm;

        public void InitialLogin()
        {
            // Sends only the simulator info and ConfirmedRegistration, with no student, instructor
            // or product fields.
            LoginRequest request = new LoginRequest();

            if (this.sm == null)
            {
                // Unity ScriptableObject instances come from CreateInstance rather than new. Empty
                // serial, HWID and IP values are replaced by placeholder strings so the request
                // always carries a value; if Login runs first instead, it copies them without this
                // substitution.
                this.sm = ScriptableObject.CreateInstance<SimulatorInfo>();
                string serialNr = _context.CurrentSimulatorInfo.SerialNumber;
                this.sm.SerialNumber = string.IsNullOrEmpty(serialNr) ? "XXXX" : serialNr;
                string HWID = _context.CurrentSimulatorInfo.HWID;
                this.sm.HWID = string.IsNullOrEmpty(HWID) ? "YYYY" : HWID;
                string IP = _context.CurrentSimulatorInfo.IP;
                this.sm.IP = string.IsNullOrEmpty(IP) ? "0.0.0.0" : IP;
            }
            request.simInfo = sm;
            request.ConfirmedRegistration = _context.GetVariableValue<string>("ConfirmedRegistration");

            string initialLoginRequest = XMLUtils.ConvertToString<LoginRequest>(request);
            Debug.Log(ServiceName + string.Format("Initial Login Request [{0}]", initialLoginRequest));

            if (!fakeExecution)
            {
                // Registered as LOGIN, the same type Login uses, so a timeout of either reports
                // the same code.
                RegisterExecution(INTEROP_EXECUTION_TYPE.LOGIN);
                socratesSOAP soapRequest = new socratesSOAP();
                soapRequest.sendSOAPMessage(initialLoginRequest, new SMKsocratesCOMDLL.SocratesRequestCompleted(HandleInitialLoginResponse));
            }
            else
            {
                try
                {
                    // The mock reply goes through the same builder as a real initial-login reply.
                    LoginResponse lr = XMLUtils.ParseMessageFromFile<LoginResponse>(FileNamesPaths.GetFakesPath() + "/initialLoginResponse.xml");
                    BuildAndSentInitialLoginInteropResult(lr);
                }
                catch (Exception e)
                {
                    // mapping exceptions to error codes
                    int errorGroup = 31;
                    int errorCode = 0;
                    if (e is System.InvalidOperationException)
                    {
                        errorCode = 3;// ServiceException
                    }

                    // retrieve error descriptor                        
                    ErrorDescriptor ed = _errorResolver.GetErrorDescriptor(errorGroup, errorCode, e.Message);

                    // Unlike the real-reply handler, this mock failure path asks _errorResolver
                    // for the message and the interrupt flag. The text takes the form "Error
                    // [31.3]", followed by a line break and the resolved message.
                    IInterOpResult interopResult = new LoginInteropResult(errorCode, string.Format("Error [{0}.{1}] \n {2}", errorGroup, errorCode, ed.ErrorMessage), ed.MustInterrupExecution);
                    interopResult.ErrorCode = errorCode;
                    interopResult.ErrorGroup = errorGroup;
                    this.SendNotification(interopResult);
                }
            }
        }


        /// <summary>
        /// Handles the raw response for PRO ws request
        /// </summary>
        /// <param name="response">textual SOAP response message</param>
        private void HandleInitialLoginResponse(string response)
        {
            // A reply after Tick's timeout is dropped, since Tick has already sent the error; only
            // the in-progress flag is cleared.
            if (!this.isOperationTimeout)
            {
                Debug.Log(ServiceName + string.Format("Initial Login Response [{0}]", response));
                try
                {
                    LoginResponse lr = XMLUtils.ParseMessage<LoginResponse>(response);
                    Debug.Log(lr);
                    this.BuildAndSentInitialLoginInteropResult(lr);
                }
                catch (Exception e)
                {
                    // mapping exceptions to error codes
                    int errorGroup = 31;
                    int errorCode = 0;
                    if (e is System.InvalidOperationException)
                    {
                        errorCode = 3;// ServiceException
                    }

                    // Parse failures of a real reply are reported without _errorResolver, using
                    // the exception type and message as the text.
                    IInterOpResult interopResult = new InitialLoginInteropResult(errorCode, e.GetType().ToString() + " " + e.Message, true);
                    interopResult.ErrorCode = errorCode;
                    interopResult.ErrorGroup = errorGroup;
                    this.SendNotification(interopResult);
                }
            }

            isOperationInProgress = false;
        }

        /// <summary>
        /// Converts the WS login response message in InteropResult that will be iterpeted by the finite state machine
        /// </summary>
        /// <param name="lr"></param>
        private void BuildAndSentInitialLoginInteropResult(LoginResponse lr)
        {
            // An initial-login result carries the reply as PayLoad; no context value is set from
            // it here.
            IInterOpResult loginResult = new InitialLoginInteropResult(int.Parse(lr.ReturnCode), lr.ReturnMessage);
            loginResult.ErrorCode = int.Parse(lr.ReturnCode);
            loginResult.ErrorGroup = loginResult.ErrorCode != 0 ? 31 : 0;
            loginResult.PayLoad = lr;

            this.SendNotification(loginResult);
        }




        /// <summary>
        /// Converts the WS logout response message in InteropResult that will be iterpeted by the finite state machine
        /// </summary>
        /// <param name="lr"></param>
        private void BuildAndSentLogoutInteropResult(LogoutResponse lr)
        {
            // The logout ReturnCode maps the same way: "0" gives group 0, and any other number
            // gives group 31.
            IInterOpResult interopResult = new LogoutInteropResult(int.Parse(lr.ReturnCode), lr.ReturnMessage);
            interopResult.ErrorCode = int.Parse(lr.ReturnCode);
            interopResult.ErrorGroup = interopResult.ErrorCode != 0 ? 31 : 0;
            interopResult.PayLoad = lr;

            this.SendNotification(interopResult);
        }

        /// <summary>
        /// Handles the raw response for PRO ws request
        /// </summary>
        /// <param name="response">textual SOAP response message</param>
        private void HandleLoginResponse(string response)
        {
            // The same timeout guard as in HandleInitialLoginResponse: a late reply only clears
            // the in-progress flag.
            if (!this.isOperationTimeout)
            {
                Debug.Log(ServiceName + string.Format(" Login Response [{0}]", response));
                try
                {
                    LoginResponse lr = XMLUtils.ParseMessage<LoginResponse>(response);
                    Debug.Log(lr);
                    this.BuildAndSentLoginInteropResult(lr);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(ServiceName + " " + e.GetType() + " " + e.Message);
                    // A parse failure is only logged as a warning and then passed on as a null
                    // reply, which BuildAndSentLoginInteropResult turns into code -99.
                    this.BuildAndSentLoginInteropResult(null);
                }
            }

            isOperationInProgress = false;

        }

        /// <summary>
        /// Converts the WS login response message in InteropResult that will be iterpeted by the finite state machine
        /// </summary>
        /// <param name="lr"></param>
        private void BuildAndSentLoginInteropResult(LoginResponse lr)
        {
            // Sets loginCodes as well as the error fields, choosing between scheduled, continue
            // and error, so listeners can branch on the login outcome.
            LoginInteropResult loginResult = null;

            if (lr == null)
            {
                loginResult = new LoginInteropResult(-99, "Error parsing response");
            }
            else
            {
                loginResult = new LoginInteropResult(int.Parse(lr.ReturnCode), lr.ReturnMessage);
            }

            // PayLoad is null when the reply could not be parsed.
            loginResult.PayLoad = lr;

            Debug.Log(ServiceName + " response.GetReturnCode() == " + (lr != null ? lr.ReturnCode : "null"));

            // A zero ReturnCode with a scheduled exercise gives LOGIN_SCHEDULED and stores its
            // ExerciseID. A zero ReturnCode without one gives LOGIN_CONTINUE. Any other code gives
            // LOGIN_ERROR in group 31. The success branch reads lr.scheduledExercise directly.
            if (loginResult.ReturnCode == 0)
            {
                Debug.Log(ServiceName + " Login confirmed");

                if (ObjectUtil.IsNotNull(lr.scheduledExercise))
                {
                    loginResult.loginCodes = LOGIN_CODES.LOGIN_SCHEDULED;
                    // The scheduled ExerciseID stored here is what ExerciseInfoRequest and
                    // BeginExercise send later.
                    _context.SetVariableValue("ExerciseID", lr.scheduledExercise.ExerciseConfig.ExerciseID);
                }
                else
                {
                    loginResult.loginCodes = LOGIN_CODES.LOGIN_CONTINUE;
                }
            }
            else
            {
                Debug.LogError(ServiceName + "Error " + loginResult.ReturnCode + ": " + loginResult.Message);
                // -99 marks a reply that could not be parsed; otherwise the reply's own code is
                // used.
                loginResult.ErrorCode = lr != null ? int.Parse(lr.ReturnCode) : -99;
                loginResult.ErrorGroup = 31;
                loginResult.loginCodes = LOGIN_CODES.LOGIN_ERROR;
            }

            this.SendNotification(loginResult);

        }

        /// <summary>
        /// Process the login request, creating the needed request, and processing the response
        /// sending the correct asynchronous message to update the current machine state.
        /// </summary>
        public void Login()
        {
            // Unlike InitialLogin, copies serial, HWID and IP without placeholders, and adds the
            // product keys and full student and instructor identity, including the Base64 JPG and
            // WSQ fingerprint fields.
            LoginRequest request = new LoginRequest();
            if (this.sm == null)
            {
                this.sm = ScriptableObject.CreateInstance<SimulatorInfo>();
                this.sm.SerialNumber = _context.CurrentSimulatorInfo.SerialNumber;
                this.sm.HWID = _context.CurrentSimulatorInfo.HWID;
                this.sm.IP = _context.CurrentSimulatorInfo.IP;

            }
            request.simInfo = sm;
            request.AuthenticationType = _configuration.GetStrValue("AuthenticationType");
            request.SWType = _configuration.GetStrValue("Product_Id");
            request.ProductType = _configuration.GetStrValue("Product_Key");
            request.ConfirmedRegistration = _context.GetVariableValue<string>("ConfirmedRegistration");

            // Both are dereferenced without a check, so the context must hold a current student
            // and instructor before Login is called.
            IStudent student = _context.CurrentStudent;
            IInstructor instructor = _context.CurrentInstructor;

            request.StudentFingerprint = student.FingerprintTextFIR;
            request.StudentBIO = student.FingerprintBase64JPG;
            request.StudentWSQ = student.FingerprintBase64WSQ;
            request.StudentCPF = student.CPF;
            request.StudentEmail = student.Email;
            request.StudentCIP = student.CIP;


            request.InstructorFingerprint = instructor.FingerprintTextFIR;
            request.InstructorBIO = instructor.FingerprintBase64JPG;
            request.InstructorWSQ = instructor.FingerprintBase64WSQ;
            request.InstructorCPF = instructor.CPF;
            request.InstructorEmail = instructor.Email;
            request.InstructorCIP = instructor.CIP;


            string loginRequest = XMLUtils.ConvertToString<LoginRequest>(request);
            Debug.Log(ServiceName + " Login Request");
            if (!fakeExecution)
            {
                RegisterExecution(INTEROP_EXECUTION_TYPE.LOGIN);
                SMKsocratesCOMDLL.socratesSOAP soapRequest = new socratesSOAP();
                soapRequest.sendSOAPMessage(loginRequest, new SMKsocratesCOMDLL.SocratesRequestCompleted(HandleLoginResponse));
            }
            else
            {
                try
                {
                    // The mock reply goes through BuildAndSentLoginInteropResult, so loginCodes
                    // and any scheduled ExerciseID are set as for a real reply.
                    LoginResponse lr = XMLUtils.ParseMessageFromFile<LoginResponse>(FileNamesPaths.GetFakesPath() + "/loginResponse.xml");
                    BuildAndSentLoginInteropResult(lr);
                }
                catch (Exception e)
                {
                    // mapping exceptions to error codes                                                   
                    int errorGroup = 31;
                    int errorCode = 0;
                    if (e is System.InvalidOperationException)
                    {
                        errorCode = 3; // ServiceException
                    }
                    // Mock failures, like InitialLogin's, take their text and interrupt flag from
                    // _errorResolver.
                    ErrorDescriptor ed = _errorResolver.GetErrorDescriptor(errorGroup, errorCode, e.Message);
                    IInterOpResult interopResult = new LoginInteropResult(errorCode, string.Format("Error [{0}.{1}] \n {2}", errorGroup, errorCode, ed.ErrorMessage), ed.MustInterrupExecution);
                    interopResult.ErrorCode = errorCode;
                    interopResult.ErrorGroup = errorGroup;
                    this.SendNotification(interopResult);
                }
            }
        }


        /// <summary>
        /// Process the logout request, creating the needed request, and processing the response
        /// sending the correct asynchronous message to update the current machine state.
        /// </summary>
        public void Logout()
        {
            // The logout request is built empty; no identity or session field is set before
            // serializing.
            LogoutRequest request = new LogoutRequest();
            string logoutRequest = XMLUtils.ConvertToString<LogoutRequest>(request);
            Debug.Log(ServiceName + string.Format("Logout Request [{0}]", logoutRequest));

            if (!fakeExecution)
            {
                RegisterExecution(INTEROP_EXECUTION_TYPE.LOGOUT);
                socratesSOAP soapRequest = new socratesSOAP();
                soapRequest.sendSOAPMessage(logoutRequest, new SMKsocratesCOMDLL.SocratesRequestCompleted(HandleLogoutResponse));
            }
            else
            {
                try
                {
                    LogoutResponse lr = XMLUtils.ParseMessageFromFile<LogoutResponse>(FileNamesPaths.GetFakesPath() + "/logoutResponse.xml");
                    BuildAndSentLogoutInteropResult(lr);
                }
                catch (Exception e)
                {
                    // mapping exceptions to error codes                                                   
                    int errorGroup = 31;
                    int errorCode = 0;
                    if (e is System.InvalidOperationException)
                    {
                        errorCode = 3; // ServiceException
                    }

                    ErrorDescriptor ed = _errorResolver.GetErrorDescriptor(errorGroup, errorCode, e.Message);

                    // A failed mock logout is reported as a LoginInteropResult in group 31,
                    // carrying the resolved message.
                    IInterOpResult interopResult = new LoginInteropResult(errorCode, string.Format("Error [{0}.{1}] \n {2}", errorGroup, errorCode, ed.ErrorMessage), ed.MustInterrupExecution);
                    interopResult.ErrorCode = errorCode;
                    interopResult.ErrorGroup = errorGroup;
                    this.SendNotification(interopResult);
                }
            }

        }

        /// <summary>
        /// Handles the raw response for PRO ws request
        /// </summary>
        /// <param name="response">textual SOAP response message</param>
        private void HandleLogoutResponse(string response)
        {
            if (!this.isOperationTimeout)
            {
                Debug.Log(ServiceName + string.Format("Logout Response [{0}]", response));
                // The reply text is only logged. A LogoutResponse with ReturnCode "0" is built
                // locally, so any reply that arrives in time reports success.
                LogoutResponse lr = new LogoutResponse();

                lr.ReturnCode = "0";
                lr.ReturnMessage = string.Empty;
                Debug.Log(ServiceName + lr);
                this.BuildAndSentLogoutInteropResult(lr);
            }
            isOperationInProgress = false;
        }


        /// <summary>
        /// Sending the user photo is not supported by this service
        /// </summary>
        /// <param name="student">Student object with his fotography for Security</param>
        public void SendUserPhoto(IStudent student)
        {
            // Always throws; photo upload is not available through this service.
            throw new System.NotSupportedException();
        }

        #region initialization events
        ///<summary>
        /// Unified service interface - Pro class
        ///</summary>
        public void GlobalInitialization()
        {
            // Guarded by IsServiceReady, so OnServiceReady fires at most once, on the first call;
            // later calls do nothing.
            if (!this.IsServiceReady)
            {
                this.IsServiceReady = true;
                // With no subscriber the service still becomes ready, and a later subscriber is
                // not told.
                if (OnServiceReady != null)
                {
                    this.OnServiceReady(this);
                }
            }
        }
        #endregion


        /// <summary>
        /// Unified service interface, nothing is registered by this service
        /// </summary>
        /// <param name="ws">The webservice</param>
        public void Register(WS ws)
        {
        }

        /// <summary>
        /// The name of the service
        /// </summary>
        public string ServiceName
        {
            get { return SERVICE_NAME; }
        }

        private bool _IsServiceReady;

        /// <summary>
        /// If global initialization was finalized or not
        /// </summary>
        public bool IsServiceReady
        {
            get { return this._IsServiceReady; }
            // Only GlobalInitialization sets it, and nothing here resets it to false.
            private set { this._IsServiceReady = value; }
        }

        /// <summary>
        /// Send in the observer notificaction pattern the result to interested
        /// </summary>
        /// <param name="result"></param>
        private void SendNotification(IInterOpResult result)
        {
            // With no subscriber the result is dropped without any log.
            if (OnInteropResult != null)
                OnInteropResult(result);
        }

        /// <summary>
        /// Called after injection, reads the mock mode and timeout settings
        /// </summary>
        [Inject]
        private void OnDependenciesResolved()
        {
            // Any value other than "0" sends real requests; "0" switches every operation to the
            // XML files under the fakes path.
            fakeExecution = _configuration.GetStrValue("Configuration_EnableWebservices") == "0";
            // Read once after injection; a later configuration change does not affect a running
            // instance.
            operationsTimeOut = _configuration.GetFloatValue("Configuration_WebserviceTimeOut");
        }

        /// <summary>
        /// Register a throw the request execution, to track response timeouts
        /// </summary>
        /// <param name="type"></param>
        private void RegisterExecution(INTEROP_EXECUTION_TYPE type)
        {
            // Called just before each real send. The mock paths never call it, so Tick never times
            // out a mock operation.
            isOperationInProgress = true;
            // Clears a timeout left from the previous request, so the new request's handler does
            // not treat its reply as late.
            isOperationTimeout = false;
            lastOperationTimeStamp = Time.time;
            lastOperationType = type;
        }

        /// <summary>
        /// LifeCycle callback
        /// </summary>
        public void Tick()
        {
            float currTimeStamp = Time.time;

            // Fires once per request, because the flag is cleared below before notifying. Example:
            // with a timeout of 10 and a request at Time.time 5.0, a tick at 15.0 gives 10.0,
            // which is not greater, so nothing happens; a tick at 15.2 gives 10.2 and the timeout
            // result is sent. Detection waits for the first frame past the limit.
            if (isOperationInProgress && (currTimeStamp - lastOperationTimeStamp) > operationsTimeOut)
            {
                isOperationTimeout = true;
                int errorCode = (int)lastOperationType;
                ErrorDescriptor ed = _errorResolver.GetErrorDescriptor(31, errorCode, "Timeout");
                // The timeout is always sent as a LoginInteropResult with LOGIN_ERROR, whatever
                // operation was pending.
                LoginInteropResult interopResult = new LoginInteropResult(errorCode, string.Format("Error [{0}.{1}] \n {2}", 31, errorCode, ed.ErrorMessage), ed.MustInterrupExecution);
                interopResult.ErrorCode = errorCode;
                interopResult.ErrorGroup = 31;
                interopResult.loginCodes = LOGIN_CODES.LOGIN_ERROR;
                // Cleared before SendNotification, so a listener that starts a new request from
                // the callback gets a fresh RegisterExecution that this line cannot undo.
                isOperationInProgress = false;
                this.SendNotification(interopResult);
            }
        }

        /// <summary>
        /// Nothing to release: each socratesSOAP object is local to its call and not kept by the
        /// service.
        /// </summary>
        public void Dispose()
        {

        }

    }
}
