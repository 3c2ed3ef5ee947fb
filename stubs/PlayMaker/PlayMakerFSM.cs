// Stand-in for PlayMaker's PlayMakerFSM component: the MonoBehaviour that holds an Fsm and runs it in the
// player loop. The Fsm starts in its start state on Start (or at the first event sent after Awake), its active
// state's actions get OnUpdate in Update, and it stops on OnDisable/OnDestroy (and starts again on re-enable).
// A clone made by Instantiate gets its own copy of the Fsm, as Unity deserializes one for each instance.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    // Instantiate copies this reference as it is (Fsm is not [Serializable]); the clone then copies the Fsm.
    [SerializeField]
    private Fsm fsm;

    private bool awake;

    private bool ranStart;

    // Set by the host that builds the FSM in code. A clone gets its own copy as soon as it is asked for it (so
    // what is done to the Fsm of a clone that has not woken up yet, e.g. injecting its actions, is kept).
    public Fsm Fsm
    {
        get
        {
            OwnFsm();
            return fsm;
        }
        set
        {
            if (fsm != null && awake)
            {
                fsm.Stop();
            }
            fsm = value;
            OwnFsm();
            if (fsm != null && awake)
            {
                fsm.Init(this);
            }
            if (fsm != null && ranStart && isActiveAndEnabled)
            {
                fsm.Start();
            }
        }
    }

    public string FsmName
    {
        get { return Fsm != null ? fsm.Name : ""; }
    }

    public string ActiveStateName
    {
        get { return Fsm != null && fsm.ActiveState != null ? fsm.ActiveState.Name : ""; }
    }

    public FsmVariables FsmVariables
    {
        get { return Fsm != null ? fsm.Variables : null; }
    }

    public void SendEvent(string eventName)
    {
        if (Fsm != null && !string.IsNullOrEmpty(eventName))
        {
            // As PlayMaker's FSM log: the events sent to an FSM from outside.
            Debug.Log("PlayMakerFSM [" + name + "] " + FsmName + ": event " + eventName + (ActiveStateName.Length == 0 ? string.Empty : " in state " + ActiveStateName));
            fsm.Event(FsmEvent.GetFsmEvent(eventName));
        }
    }

    // The Fsm becomes this component's own; one that another PlayMakerFSM owns (the source of a clone) is copied.
    private void OwnFsm()
    {
        if (fsm == null)
        {
            return;
        }
        if (fsm.Owner == null)
        {
            fsm.Owner = this;
        }
        else if (!ReferenceEquals(fsm.Owner, this))
        {
            fsm = FsmCopy.Copy(fsm, fsm.Owner.gameObject, gameObject);
            fsm.Owner = this;
        }
    }

    private void Awake()
    {
        awake = true;
        OwnFsm();
        if (fsm != null)
        {
            fsm.Init(this);
        }
    }

    private void OnEnable()
    {
        if (ranStart && fsm != null)
        {
            fsm.Start();
        }
    }

    private void Start()
    {
        ranStart = true;
        if (fsm != null)
        {
            fsm.Start();
        }
    }

    private void Update()
    {
        if (fsm != null)
        {
            fsm.Update();
        }
    }

    private void OnDisable()
    {
        if (fsm != null)
        {
            fsm.Stop();
        }
    }

    private void OnDestroy()
    {
        if (fsm != null)
        {
            fsm.Stop();
        }
    }
}
