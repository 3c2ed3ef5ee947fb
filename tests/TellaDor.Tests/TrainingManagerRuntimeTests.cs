using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TellaDor.Configuration;
using TellaDor.Host;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace TellaDor.Tests
{
    // A Training Manager exercise (a .tm file, as the editor saves it) running in the simulator.
    public class TrainingManagerRuntimeTests
    {
        // The student picks the .tm exercise in the teaching plan and accepts it; the simulation scene's
        // Training Manager service runs the exercise: its enabled triggers (a disabled one is left out), an objective
        // for each goal, and the user vehicle inside or outside each trigger as it drives (an unknown trigger is never
        // entered); at the end of the exercise the service stops.
        [Fact]
        public void ATmExerciseRunsWithItsTriggersAndGoals()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Yard.tm");
            File.WriteAllText(path, TmFile("Yard"));
            // The .tm file is loaded as written, given triggers and goals, and saved back over the
            // same path, so the exercise started below reads them from the file.
            var template = ExerciseTemplateDB.LoadExerciseTemplateFile(path, true).GetTemplate();
            var exercise = template.TrainingManagerExercise;
            exercise.AddTrigger(new TMTrigger { Id = 1, Name = "Gate", Position = new Vector3(0, 0, 40), Size = new Vector3(10, 3, 10), Enabled = true });
            // Dock is turned 90° about y, so its 20 m length lies along world x and its 8 m width
            // along world z. It spans x 20..40 and z -4..4, which contains (30, 0, 2) but not (0,
            // 0, 40).
            exercise.AddTrigger(new TMTrigger { Id = 2, Name = "Dock", Position = new Vector3(30, 0, 0), Angle = new Vector3(0, 90, 0), Size = new Vector3(8, 3, 20), Enabled = true });
            // This trigger is disabled, so it must be absent from the scene's triggers and never
            // reported as entered.
            exercise.AddTrigger(new TMTrigger { Id = 3, Name = "Closed", Position = new Vector3(0, 0, 80), Size = new Vector3(8, 3, 8), Enabled = false });
            // The repetitions 1 and 2 are checked below in this order, one objective per goal.
            exercise.AddGoals(new List<TMGoal> { new TMGoal { Alias = "goal_1", Repetitions = 1 }, new TMGoal { Alias = "goal_2", Repetitions = 2 } });
            ExerciseTemplateDB.SaveExerciseTemplateFile(new ExerciseTemplateDB(new Dictionary<string, ExerciseTemplate> { { template.Id, template } }), path);

            using (var program = new RunningProgram(true))
            {
                program.StartTmExercise(path);

                var service = program.Scene.Resolve<ITrainingManagerSceneService>();
                var tm = (TrainingManagerSceneService)service;
                Assert.Contains("TrainingManagerSceneService Training Manager exercise started", program.Log);
                // The keys are the trigger names of the enabled triggers only, in the order they
                // were added.
                Assert.Equal(new[] { "Gate", "Dock" }, tm.SceneTMTriggers.Keys);
                Assert.Equal(new[] { 1, 2 }, program.Resolve<ITrainingManagerGlobalService>().GetObjectives().Select(g => service.GetObjective(g).Goal.Repetitions));
                Assert.NotNull(tm.MojoManager);

                var inside = program.Scene.Resolve<IIsInsideTriggerHelper>();
                var vehicle = ((MonoBehaviour)program.Scene.Resolve<VehicleDynamics.IVehicleService>().MainVehicle).transform;
                vehicle.SetPositionAndRotation(new Vector3(0, 0, 40), Quaternion.identity);
                // A frame runs after each move before the trigger state is read.
                UnityHost.Run(1);
                Assert.Equal((true, false), (inside.IsInsideTrigger("Gate", null), inside.IsInsideTrigger("Dock", null)));
                vehicle.SetPositionAndRotation(new Vector3(30, 0, 2), Quaternion.Euler(0, 90, 0));
                UnityHost.Run(1);
                Assert.Equal((false, true), (inside.IsInsideTrigger("Gate", null), inside.IsInsideTrigger("Dock", null)));
                // "Closed" has no scene trigger, and asking about it must give false.
                Assert.False(inside.IsInsideTrigger("Closed", null));

                program.EndExercise();
                Assert.False(service.IsServiceReady);
            }
        }

        // The steps of a Training Manager exercise of the forklift simulator (LOGSIM): its LogSim assets, the forklift's
        // cones placed in the editor, become AGX cones of the Warehouse where the editor placed them.
        [Fact]
        public void ATmExerciseOfTheForkliftPlacesItsLogSimAssetsAsAgxObjects()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Cones.tm");
            using (var program = new RunningProgram(true, MachineryTests.ProductData(LogSim.Product)))
            {
                // The forklift's free practice as the editor would save it, with two cones.
                var configuration = program.Resolve<TellaDor.Configuration.IConfiguration>();
                var freePractice = configuration.ExerciseTemplatesDB[configuration.ProductExercises[0]];
                var template = new ExerciseTemplate("Cones", "Cones", string.Empty);
                // Each free practice parameter's single value is wrapped in a one-element array.
                template.Parameters = freePractice.Parameters.Select(p => new Param(p.key, new[] { p.value })).ToArray();
                template.TrainingManagerExercise.AddLogSimAsset(new TMLogSimAsset { Id = 1, Name = "Cone_PF_0", Prefab = "Cone_PF", Position = new Vector3(2, 0, 8), Enabled = true });
                template.TrainingManagerExercise.AddLogSimAsset(new TMLogSimAsset { Id = 2, Name = "Cone_PF_1", Prefab = "Cone_PF", Position = new Vector3(-2, 0, 12), Angle = new Vector3(0, 90, 0), Enabled = true });
                ExerciseTemplateDB.SaveExerciseTemplateFile(new ExerciseTemplateDB(new Dictionary<string, ExerciseTemplate> { { template.Id, template } }), path);
                program.StartTmExercise(path);
                UnityHost.Run(2);

                // Cones are found by the AGX cone name prefix. Assert.Contains compares with
                // Vector3.Equals, so each cone must sit exactly at the position the editor gave
                // it.
                var cones = Object.FindObjectsOfType<AGXUnity.RigidBody>().Where(b => b.name.StartsWith(Tellador.DynamicObject.Descriptors.BaseDynamicObjectDescriptor.CONEAGX_NAME)).Select(b => b.transform.position).ToList();
                Assert.Contains(new Vector3(2, 0, 8), cones);
                Assert.Contains(new Vector3(-2, 0, 12), cones);
            }
        }

        // A .tm file's exercise template: the free practice's parameters, one value each.
        internal static string TmFile(string id)
        {
            // FreePractice.plain.xml holds each value as a "value" attribute. The .tm file written
            // here holds it as a child "value" element, one per parameter.
            var freePractice = XElement.Load(Path.Combine(TellaDorHost.FindDataFolder(), "configuration", "data", "ExercisesTemplates", "FreePractice.plain.xml"));
            return new XElement("ExercisesDB", new XElement("ExerciseTemplate", new XAttribute("id", id), new XAttribute("title", id),
                new XElement("Parameters", freePractice.Descendants("parameter").Select(p => new XElement("parameter", new XAttribute("key", p.Attribute("key").Value), new XElement("value", p.Attribute("value").Value)))))).ToString();
        }
    }
}
