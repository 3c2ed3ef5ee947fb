using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Base of the actions that show screens, popups and messages through the GUI service.
    /// </summary>
    public abstract class GUIFsmStateAction : FsmStateAction
    {
        [Inject]
        protected IGUIService guiService;

        protected string logTag
        {
            get { return GetType().ToString(); }
        }
    }
}
