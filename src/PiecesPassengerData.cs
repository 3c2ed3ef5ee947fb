/*
 * Data holder linking a passenger net id to a list of piece net ids, plus a length value and a
 * status flag.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

public class PiecesPassengerData {
    public NetworkInstanceId PassengerId;
    public List<NetworkInstanceId> PiecesPassengerId;
    public int Length;
    public bool status;
    public PiecesPassengerData() {
        PiecesPassengerId = new List<NetworkInstanceId>();
    }
    /// <summary>
    /// When the object is collected, the finalizer empties the list and drops the reference to it.
    /// </summary>
    ~PiecesPassengerData() {
        PiecesPassengerId.Clear();
        PiecesPassengerId = null;
    }
}
