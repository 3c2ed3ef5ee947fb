/*
 * ScriptableObject that holds two inspector-set GameObject arrays, audio pieces and audio
 * managers, exposed through getters.
 */
using UnityEngine;

public class VehicleSounds : ScriptableObject
{
    [SerializeField]
    private GameObject[] _audioPieces;
    [SerializeField]
    private GameObject[] _audioManagers;

    public GameObject[] audioPieces { get { return _audioPieces; } }
    public GameObject[] AudioManagers { get { return _audioManagers; } }
}
