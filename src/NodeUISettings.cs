/*
 * Sprites for initial, middle and final node buttons in normal, hover and pressed states, plus
 * button size and floor separation; bound only for injection into FreeRouteNode.
 */
using System;
using UnityEngine;

[Serializable]
public class NodeUISettings
{
    [Header("Initial node sprites")]
    public Sprite initialNormal;
    public Sprite initialHover;
    public Sprite initialPressed;
    [Header("Middle node sprites")]
    public Sprite middleNormal;
    public Sprite middleHover;
    public Sprite middlePressed;
    [Header("Final node sprites")]
    public Sprite finalNormal;
    public Sprite finalHover;
    public Sprite finalPressed;

    [Header("Node button size parameters")]
    public float nodeButtonFloorSeparation;
    public float nodeButtonSize;
}
