/*
 * Holds two inspector-assigned sprite arrays and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;
using Zenject;

public class HDES_Numbers : MonoBehaviour
{
    public Sprite[] InfractionNumbers;
    public Sprite[] PanelNumbers;
}
