/*
 * A component that tags an object with a piece type and a gender type.
 */
using TellaDor.Services.Passengers;
using UnityEngine;

public class PieceDescriptor : MonoBehaviour
{
    [SerializeField] public PieceType _pieceType;
    public GenderType _genderType;

    private void Init()
    {
        
    }
}
