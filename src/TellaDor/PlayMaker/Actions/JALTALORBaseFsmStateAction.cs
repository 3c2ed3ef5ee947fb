using HutongGames.PlayMaker;
using TellaDor.Logger;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions {
    /// <summary>
    /// The following code is meant to serve as a base class for JALTALOR operations inside Playmaker. Once implemented
    /// all concrete classes could be injected via zenject using:
    ///
    /// Container.Inject(FSMAction);
    /// 
    /// Taking in account that, all concrete subclasses have to call ResolveDependencies() in order to inject anything.
    /// </summary>
    public abstract class JALTALORBaseFsmStateAction : FsmStateAction {

        /// <summary>
        /// Concrete actions put their injection here; per the summary, nothing is injected unless
        /// they call it.
        /// </summary>
        public abstract void ResolveDependencies();

    }
}
