using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Network.Messages;
using UnityEngine.Networking;

namespace TellaDor.Services.Telemetry
{
	/// <summary>
	/// Telemetry over the network: the simulator (send mode) sends the current values of its telemetry channels to the
	/// instructor posts that are ready (a post registers its handler with its scene, before it tells the simulator that
	/// it is ready) several times a second; the instructor post (receive mode) keeps the last values received, by
	/// telemetry id.
	/// </summary>
	public class NetTelemetryManager
	{
		private const float SendPeriod = 0.1f;

		private INetworkService _netService;
		private INetworkMessageService _netMessageService;
		private ICoroutineService _coroutineService;
		private NetworkMessageID _receiveHandlerId;
		private bool _receiving;
		private readonly Dictionary<int, float> _receivedValues = new Dictionary<int, float>();

		/// <summary>
		/// Whether any telemetry has been received.
		/// </summary>
		public bool HasValues
		{
			get { return _receivedValues.Count > 0; }
		}

		public void InitSendMode(INetworkService netService, INetworkMessageService netMessageService, ICoroutineService coroutineService, IEnumerable<TelemetryData> telemetryData)
		{
			_netService = netService;
			_netMessageService = netMessageService;
			_coroutineService = coroutineService;

			var data = telemetryData.ToArray();
			var ids = data.Select(d => TelemetryId.GetTelemetryByHeader(d.ToHeaderString()).Id).ToArray();
			_coroutineService.StartCoroutine(this, SendValues(data, ids));
		}

		public void InitReceiveMode(INetworkMessageService netMessageService)
		{
			_netMessageService = netMessageService;
			_receiveHandlerId = _netMessageService.RegisterClientMessageHandler<TelemetryNetMessage>(NetMessageType.TELEMETRY, OnTelemetryReceived);
			_receiving = true;
		}

		public bool TryGetValue(int id, out float value)
		{
			return _receivedValues.TryGetValue(id, out value);
		}

		public void Close()
		{
			if (_coroutineService != null)
			{
				_coroutineService.StopAllCoroutines(this);
			}
			if (_receiving)
			{
				_netMessageService.UnRegisterClientMessageHandler(_receiveHandlerId);
				_receiving = false;
			}
			_receivedValues.Clear();
		}

		private IEnumerator<float> SendValues(TelemetryData[] data, int[] ids)
		{
			while (true)
			{
				if (_netService.IsConnected())
				{
					var values = new float[data.Length];
					for (int i = 0; i < data.Length; i++)
					{
						values[i] = data[i].ToValueFloat();
					}
					var message = new TelemetryNetMessage(ids, values);
					foreach (var connection in NetworkServer.connections.Where(c => c != null && c.isReady))
					{
						_netMessageService.ServerSendMessageToClient(connection, NetMessageType.TELEMETRY, message);
					}
				}
				yield return CoroutineUtils.WaitForSeconds(SendPeriod);
			}
		}

		private void OnTelemetryReceived(BaseNetMessage message)
		{
			var telemetry = (TelemetryNetMessage)message;
			for (int i = 0; i < telemetry.ids.Length; i++)
			{
				_receivedValues[telemetry.ids[i]] = telemetry.values[i];
			}
		}
	}
}
