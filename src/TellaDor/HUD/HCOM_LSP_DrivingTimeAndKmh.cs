/*
 * Drives a panel of text slots for speed and driving time from the data bus. Speed is truncated to
 * an integer and split into four digits (units first) written to SpeedSlot. Travel time is split
 * by TimeUtils into two minute and two second digits. Any ignition state other than Off shows the
 * digit texts, separator and labels; Off hides them.
 */
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_LSP_DrivingTimeAndKmh : GenericPanelHandler
    {
        private string _currentVehicle;
        private bool _isIgnitionKey;
        private IgnitionState _keyState;

        private HDES_LSP_DrivingTimeAndKmh _descriptor;
        /// <summary>
        /// Digit buffer reused for each speed update; index 0 holds units and index 3 thousands.
        /// </summary>
        private int[] _speedNumbers;

        protected override void InitDict()
        {
            base.InitDict();
            // Allocated with four entries, so SpeedSlot must not have more than four slots or
            // HandleVelocity would index past it.
            _speedNumbers = new int[4];
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = GetComponent<HDES_LSP_DrivingTimeAndKmh>();
            base.InitializeComponent(screen, descriptor);
        }

        protected override void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.SubscribeOnChangeValue(DataBusKey.Velocity, HandleVelocity);
            databus.SubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, HandleDrivingTime);
        }

        private void HandleVelocity(DataBusObject _dataBusObject)
        {
            float kh = (float) _dataBusObject.Value;

            NumberToArray((int) kh, ref _speedNumbers);

            for (int i = 0; i < _descriptor.SpeedSlot.Length; i++)
            {
                _descriptor.SpeedSlot[i].text = _speedNumbers[i].ToString();
            }
        }

        private void HandleDrivingTime(DataBusObject _dataBusObject)
        {
            int d_m, m_m, m_s, d_s;
            // The first two outputs go to MinutesSlot[1] and [0], the last two to SecondsSlot[1]
            // and [0].
            TimeUtils.GetNumbersForTime((float) _dataBusObject.Value, out d_m, out m_m, out m_s, out d_s);

            _descriptor.MinutesSlot[1].text = d_m.ToString();
            _descriptor.MinutesSlot[0].text = m_m.ToString();
            _descriptor.SecondsSlot[1].text = m_s.ToString();
            _descriptor.SecondsSlot[0].text = d_s.ToString();
        }

        /// <summary>
        /// E.g. 1234: t=234, th=1, h=2, t2=34, d=3, u=4, stored as [4,3,2,1]. Thousands are not
        /// reduced mod 10, so 12345 stores 12 there; negative input gives negative digits because
        /// C# % keeps the sign.
        /// </summary>
        private void NumberToArray(int number, ref int[] numbers)
        {
            int t = number % 1000;
            int th = number / 1000;
            int h = t / 100;
            int t2 = t % 100;
            int d = t2 / 10;
            int u = t2 % 10;

            numbers[3] = th;
            numbers[2] = h;
            numbers[1] = d;
            numbers[0] = u;
        }

        protected override void UnsubscribeToBus()
        {
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.UnsubscribeOnChangeValue(DataBusKey.Velocity, HandleVelocity);
            databus.UnsubscribeOnChangeValue(DataBusKey.TimeTravelInSeconds, HandleDrivingTime);
        }

        /// <summary>
        /// The cast goes through int, so the bus value must be a boxed int.
        /// </summary>
        private void HandleIgnition(DataBusObject dataBusObject)
        {
            var v = (int) dataBusObject.Value;
            _keyState = (IgnitionState) v;

            bool state = _keyState != IgnitionState.Off;

            SetTextsActive(_descriptor.MinutesSlot, state);
            SetTextsActive(_descriptor.SecondsSlot, state);
            SetTextsActive(_descriptor.SpeedSlot, state);
            SetActive(_descriptor.MinuteSeparator, state);
            SetActive(_descriptor.MinLabel, state);
            SetActive(_descriptor.SpeedLabel, state);
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
        }
    }
}
