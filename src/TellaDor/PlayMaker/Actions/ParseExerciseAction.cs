/*
 * On entering the state, builds an exercise configuration from the template stored under a fixed
 * key in the configuration's template database. It makes that configuration the context's current
 * exercise, copies the template's parameters into the context's original parameters, and fires
 * SuccessEvent.
 */
using System.IO;
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions {
    [ActionCategory("JALTALOR Training Manager")]
    [Tooltip("Load TM Exercise")]
    public class ParseExerciseAction : FsmStateAction {
        
        [Inject] private IContextService _contextService;

        
        [Inject] private TellaDor.Configuration.IConfiguration _configuration;
        public FsmEvent SuccessEvent;
        public FsmObject ScreenData;

        public override void OnEnter() {
            // Indexes the first match directly, so a missing TrainingManager folder or one with no
            // .tm file throws here before anything else runs.
            string tm_path = Directory.GetFiles("TrainingManager", "*.tm")[0];

            var tTemplate = _configuration.ExerciseTemplatesDB["TM_TestExercise"];
            var exConf = new ExerciseConfiguration(tTemplate);

            _contextService.CurrentExerciseConfiguration = exConf;
            foreach (var param in tTemplate.Parameters)
            {
                _contextService.OriginalExerciseParameteres.Add(param.key,param.value);
            }
            
            Fsm.Event(SuccessEvent);
        }
    }
}
