/*
 * Empty class marked Obsolete; it declares no members or behaviour.
 */
using System;
using TellaDor.Exceptions;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = System.Object;

namespace TellaDor.HUD
{
    [Obsolete("Not used core 2.0")]
    public class GenericDropDownResultComponent
    {
    }
}
