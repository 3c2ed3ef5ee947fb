using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services.Simfleet;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Zenject;

namespace TellaDor.Services
{

    /// <summary>
    /// Manage Simfleet system connections synchronously and asynchoronously
    /// </summary>
    public class SimFleetService : ISimFleetService
    {
        #region Members
        /// <summary>
        /// To get the configuration file
        /// </summary>
        [Inject]
        private IConfiguration Configuration;

        [Inject]
        private IContextService ContextService;

        /// <summary>
        /// The error resolver for Simfleet WS calls
        /// </summary>
        [Inject]
        private ErrorResolver errorresolver;

        /// <summary>
        /// Error handler to catch and push error info
        /// </summary>
        [Inject]
        private IErrorHandler errorHandler;

        /// <summary>
        /// Cerberus Library in charge of get the information for Simfleet
        /// </summary>
        private ICerberus cerberus;

        #endregion

        #region Interface Fields

        /// <summary>
        /// ServiceName
        /// </summary>
        public string ServiceName { get; private set; }

        /// <summary>
        /// If the service is getting the parameters
        /// </summary>
        public bool IsServiceReady { get; private set; }

        #endregion

        #region Events

        /// <summary>
        /// Event to check if the service is reading the parameters from Simfleet
        /// </summary>
        public event ServiceReady OnServiceReady;

        /// <summary>
        /// Event that is lanched when the service fail initializing
        /// </summary>
        public event ServiceInitializationFailed OnServiceFailed;


        public event SimFleetOperationResult OnCheckSimResult;
        public event SimFleetOperationResult OnHWIdResult;
        public event SimFleetOperationResult OnSerialNumberResult;

        #endregion

        #region Properties
        /// <summary>
        /// HWID 
        /// </summary>
        public string HWID { get { return cerberus.GetHWIDfromHWID(); } }

        /// <summary>
        /// The serial number got from Simfleet
        /// </summary>
        public string SerialNumber { get { return cerberus.GetSerialNumberfromSerialNumber(); } }

        /// <summary>
        /// IP is got from the host name resolution selecting only the IPV4
        /// </summary>
        public string IP
        {
            get
            {
                // Takes the first IPv4 address of the host. With none, FirstOrDefault gives null
                // and ToString throws NullReferenceException.
                var host = Dns.GetHostEntry(Dns.GetHostName());
                var igmp = host.AddressList.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork);
                return igmp.ToString();
            }
        }

        /// <summary>
        /// The serial number got from CHECKSIM
        /// </summary>
        public string CheckSimSerialNumber { get { return cerberus.GetStrParameter("SERIAL_NUMBER"); } }

        /// <summary>
        /// Empty string when the check-sim response has no AGXLicense.
        /// </summary>
        public string AGXLicense { get { return cerberus.GetAGXLicense(); } }
        #endregion

        #region Initialization Methods

        /// <summary>
        /// Initializes the service creating the cerberus library and validating information from Simfleet
        /// </summary>
        public void GlobalInitialization()
        {
            // Runs once; after success further calls do nothing. Building Cerberus does not create
            // the library, so library failures surface later, at the first web-service call.
            if (!IsServiceReady)
            {
                try
                {
                    cerberus = new Cerberus(Configuration);
                    IsServiceReady = true;
                    if (OnServiceReady != null)
                    {
                        OnServiceReady(this);
                    }
                }
                catch (SMKException e)
                {
                    if (OnServiceFailed != null)
                        OnServiceFailed(this, (int)SMKExceptionCodes.SERV_CERBERUS_Code,
                                      (int)SMKExceptionSubCode.SERV_CERBERUS_CantCreateCerberusLibraryObject, e.Message);

                }
            }
        }

        /// <summary>
        /// Results are passed on only when someone is subscribed; otherwise they are dropped.
        /// </summary>
        protected void TreatHWIdResult(WSResult result)
        {
            if (OnHWIdResult != null)
                OnHWIdResult(result);
        }
        protected void TreatSerialNumberResult(WSResult result)
        {
            if (OnSerialNumberResult != null)
                OnSerialNumberResult(result);
        }
        protected void TreatCheckSimResult(WSResult result)
        {
            if (OnCheckSimResult != null)
                OnCheckSimResult(result);
        }

        #endregion

        #region Validation Methods

        /// <summary>
        /// Validates the server SimFleet synchronously.
        /// The web service calls are synchronous (They wait for the answer)
        /// </summary>
        public virtual void SynchronousValidateSystem()
        {
            // Calls run in order and each waits for its answer. The context values are written
            // only after all three have finished. Any exception from any step is reported with the
            // CER_WEBSERVICES HWID codes, whichever step failed.
            if (!IsServiceReady)
            {
                return;
            }
            try
            {
                GetHWIDWS hwid = new GetHWIDWS(cerberus, errorresolver, Configuration);
                WSResult resultHW = hwid.SynchronousExecution();
                TreatHWIdResult(resultHW);

                GetSerialNumberWS serialnumber = new GetSerialNumberWS(cerberus, errorresolver, Configuration);
                WSResult resultSN = serialnumber.SynchronousExecution();
                TreatSerialNumberResult(resultSN);

                CheckSimWS checksim = new CheckSimWS(cerberus, errorresolver, Configuration);
                WSResult resultCS = checksim.SynchronousExecution();
                TreatCheckSimResult(resultCS);

                string ip = IP.Replace('.', '_'); // avoid the input with rewired problems
                this.ContextService.SetVariableValue<string>("Simulator_HWID", HWID);
                // The serial number comes from the check-sim response, through SIM_INFO
                // flattening, not from the GetSerialNumber response.
                this.ContextService.SetVariableValue<string>("Simulator_Serial_Number", CheckSimSerialNumber);
                this.ContextService.SetVariableValue<string>("Simulator_IP", ip);

                var si = UnityEngine.ScriptableObject.CreateInstance<SimulatorInfo>();
                si.HWID = HWID;
                si.SerialNumber = CheckSimSerialNumber;
                si.IP = ip;
                this.ContextService.CurrentSimulatorInfo = si;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e.ToString());
                errorHandler.RaiseError((int)SMKExceptionCodes.CER_WEBSERVICES_Code, (int)SMKExceptionSubCode.CER_WEBSERVICES_HWIDCERBERUS, e.Message);
            }
        }

        /// <summary>
        /// Validates the server SimFleet asynchronously.
        /// The web service calls do not wait for the answer. Each result is parsed when its response has arrived
        /// </summary>
        public virtual void AsynchronousValidateSystem()
        {
            // The three calls start without waiting; results reach the Treat methods as they
            // arrive, and the context is not updated here.
            if (IsServiceReady)
            {
                GetHWIDWS hwid = new GetHWIDWS(cerberus, errorresolver, Configuration);
                hwid.AsynchronousExecution(TreatHWIdResult);

                GetSerialNumberWS serialnumber = new GetSerialNumberWS(cerberus, errorresolver, Configuration);
                serialnumber.AsynchronousExecution(TreatSerialNumberResult);

                CheckSimWS checksim = new CheckSimWS(cerberus, errorresolver, Configuration);
                checksim.AsynchronousExecution(TreatCheckSimResult);
            }
        }

        #endregion

        #region Service Methods

        public ContextParamKeys.AuthenticationType GetAuthenticationType()
        {
            // When not ready, the error is raised and BIOMETRY_AND_ID is returned as a default.
            if (IsServiceReady && cerberus.IsNotNull())
            {
                return cerberus.GetAuthenticationType();
            }
            string desc = "SimFleetService: GetAuthenticationType failed. Service is not initialized";
            UnityEngine.Debug.LogError(desc);
            errorHandler.RaiseError((int)SMKExceptionCodes.SERV_SIMFLEETSERVICE_Code, (int)SMKExceptionSubCode.SERV_SIMFLEETSERVICE_GetAuthenticationTypeFailed, desc);
            return ContextParamKeys.AuthenticationType.BIOMETRY_AND_ID;
        }

        #endregion
    } 

}
