/*
 * Declares an empty MonoBehaviour with no fields or methods, and none of the imported namespaces
 * are used in its body.
 */
using Alma2;
using Newtonsoft.Json;
using Slicer;
using UnityEngine;
using VehiclePhysics;
using Zenject;
using OPS.Common;
using OPS.Common.Data;
using OPS.Common.Data.BuildFile;
using OPS.Tools;
using OPS.Patterns.ObjectFactory;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using Practices;
using Bundles;
using GameManagerNamespace;
using PracticeManagerNamespace;
using Services;
using MessagesManager;
using Practices.Mess;
using TellaDor.Interop.Elements;
using UnityEngine.PostProcessing;
using Diagnostic.Analytics;
using Rewired;
using LegacyFSM;
using CamerasNamespace;
using Attributes;
using EntityHandler;
using SimFleet;
using Entity;
using Tools;
using Inputs;
using Audio;
using Replay;
using Sirenix.OdinInspector;
using Common.Design;
using Localization;
using Data;
using Localization.Strings;

/// <summary>
/// Being empty, it adds no behaviour, and only makes the type available as a component that can be
/// attached or looked up.
/// </summary>
public class InitialFSM : MonoBehaviour
{
}
