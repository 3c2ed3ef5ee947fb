/*
 * Base for PlayMaker actions that read configuration, which Zenject injects into the protected
 * Configuration property.
 */
using HutongGames.PlayMaker;
using TellaDor.Configuration;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    public abstract class BaseConfigurationAction : FsmStateAction
    {
        [Inject]
        protected IConfiguration Configuration { get; set; }
    }
}
