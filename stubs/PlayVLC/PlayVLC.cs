// Stand-in for PlayVLC (a VLC video player component): src/ only keeps a reference to one
// (TellaDor/HUD/HDES_PI_CamStreamingAndBrowser.cs); no video is played here.
using UnityEngine;

public class PlayVLC : MonoBehaviour
{
}
