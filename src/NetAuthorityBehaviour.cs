/*
 * Base class for network-synced vehicle parts. AddBehaviour attaches a subclass only when its
 * ShouldAddBehaviour test passes, then runs its setup and default configuration. On the authority
 * copy, enabling the component or gaining authority starts a loop that calls NetUpdate sendRate
 * times per second while the network service reports a connection. It also asks the server to mark
 * the component as authorized.
 */
using System.Collections;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

public abstract class NetAuthorityBehaviour : NetworkBehaviour
{
	[Range(0f, 40f)]
	public int sendRate = 9;

	protected bool _initialized;

	[SyncVar]
	protected bool authorized;

	[Inject]
	protected INetworkService netService;

	protected abstract bool ShouldAddBehaviour();

	protected abstract void AddBehaviourToGameObject();

	protected abstract void DefaultConfiguration();

	protected INetworkService NetService
	{
		get
		{
			return netService;
		}
	}

	public void Start()
	{
		// Falls back to a SimNetworkManager found in the scene when injection left the service
		// unset. NetStart and RegisterMessages run before _initialized is set.
		if (ObjectUtil.IsNull(netService))
		{
			netService = Object.FindObjectOfType<SimNetworkManager>();
		}
		NetStart();
		RegisterMessages();
		_initialized = true;
	}

	public override void OnStartAuthority()
	{
		if (!hasAuthority)
		{
			return;
		}
		base.OnStartAuthority();
		// With sendRate 0 no loop starts, which also keeps SendRatePerSecond from dividing by
		// zero.
		if (sendRate > 0)
		{
			StartCoroutine(UpdateIfConnected());
		}
		CmdAuthorized(GetType().ToString());
	}

	[Command]
	private void CmdAuthorized(string type)
	{
		NetAuthorityBehaviour netAuthorityBehaviour = this;
		// When the sent type name differs from this object's runtime type, the server resolves the
		// sibling component by that name. The SyncVar then carries the flag to clients.
		if (!GetType().ToString().Equals(type))
		{
			netAuthorityBehaviour = GetComponent(type) as NetAuthorityBehaviour;
		}
		netAuthorityBehaviour.authorized = true;
	}

	public override void OnStopAuthority()
	{
		base.OnStopAuthority();
		StopAllCoroutines();
	}

	private void OnEnable()
	{
		OnStartAuthority();
		DoOnEnable();
	}

	protected virtual void DoOnEnable()
	{
	}

	protected IEnumerator UpdateIfConnected()
	{
		// The wait is built once, so a later change to sendRate does not change the period:
		// sendRate 9 gives about 0.111 s.
		WaitForSeconds sendRatePerSeconds = new WaitForSeconds(SendRatePerSecond());
		while (true)
		{
			if (ObjectUtil.IsNotNull(netService) && netService.IsConnected())
			{
				NetUpdate();
			}
			yield return sendRatePerSeconds;
		}
	}

	private float SendRatePerSecond()
	{
		return 1f / (float)sendRate;
	}

	protected bool WriteDirtyBit(NetworkWriter writer, bool initialState)
	{
		// Always writes 1 and reports dirty. ReadDirtyBit treats only 0 as clean.
		writer.WritePackedUInt32(1u);
		return true;
	}

	protected bool ReadDirtyBit(NetworkReader reader, bool initialState)
	{
		if (reader.ReadPackedUInt32() == 0)
		{
			return false;
		}
		return true;
	}

	protected virtual void RegisterMessages()
	{
	}

	protected virtual void NetStart()
	{
	}

	protected virtual void NetUpdate()
	{
	}

	public static T AddBehaviour<T>(GameObject go) where T : NetAuthorityBehaviour
	{
		if (ObjectUtil.IsNotNull(go.GetComponent<T>()))
		{
			return go.GetComponent<T>();
		}
		T val = go.AddComponent<T>();
		// A rejected component is still returned after DestroyImmediate, so Unity's == null check
		// on it is true.
		if (!val.ShouldAddBehaviour())
		{
			Object.DestroyImmediate(val, true);
		}
		else
		{
			val.AddBehaviourToGameObject();
			val.DefaultConfiguration();
		}
		return val;
	}

	public static void AddBehaviour(global::System.Type t, GameObject go)
	{
		NetAuthorityBehaviour netAuthorityBehaviour = go.AddComponent(t) as NetAuthorityBehaviour;
		if (!(netAuthorityBehaviour == null))
		{
			if (!netAuthorityBehaviour.ShouldAddBehaviour())
			{
				Object.DestroyImmediate(netAuthorityBehaviour, true);
				return;
			}
			netAuthorityBehaviour.AddBehaviourToGameObject();
			netAuthorityBehaviour.DefaultConfiguration();
		}
	}

	protected bool IsHost()
	{
		return base.isServer && base.isClient;
	}
}
