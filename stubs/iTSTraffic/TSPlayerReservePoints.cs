// Stand-in for TSPlayerReservePoints (iTS, Intelligent Traffic System): the player's reservation of network
// points, with the fields and steps the project's subclass uses. Plain: it reserves nothing, since only the
// traffic AI reads reservations and there is no driving AI here.
using UnityEngine;

public class TSPlayerReservePoints : MonoBehaviour
{
    public float unReservePointTimeInterval;
    public TSPlayerFinder playerFinder;

    protected TSMainManager manager;
    protected int ID;
    protected Rigidbody carBody;
    protected Transform myTransform;
    protected float c;
    protected WaitForSeconds w;

    protected virtual void Start()
    {
        manager = FindObjectOfType<TSMainManager>();
        ID = GetInstanceID();
        carBody = GetComponent<Rigidbody>();
        myTransform = transform;
    }

    protected virtual void ReservePoints()
    {
    }

    protected void CleanReserveBySpeed()
    {
    }

    protected virtual void OnDestroy()
    {
    }
}
