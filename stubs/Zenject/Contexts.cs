// Stand-in for Zenject's contexts: Context (the base), ProjectContext (one per process, made from the
// Resources prefab "ProjectContext", kept with DontDestroyOnLoad, its container the root of all others) and
// SceneContext (a MonoBehaviour whose Awake builds the scene's container as a child of the project's,
// runs its installers, injects the scene's MonoBehaviours and makes the NonLazy objects; its kernel initializes at Start).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        // Installed in order after the ScriptableObjectInstallers.
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public List<ScriptableObjectInstaller> ScriptableObjectInstallers = new List<ScriptableObjectInstaller>();

        private DiContainer container;
        private ContextKernel kernel;

        public DiContainer Container
        {
            get { return container; }
        }

        internal ContextKernel Kernel
        {
            get { return kernel; }
        }

        // Installs into the new container, injects the other MonoBehaviours under the given roots, makes
        // the NonLazy objects and adds the kernel (which takes the lifecycle bindings).
        internal void Build(DiContainer newContainer, List<MonoInstaller> monoInstallers, IEnumerable<GameObject> roots)
        {
            container = newContainer;
            container.ContextObject = gameObject;
            var injectables = new List<MonoBehaviour>();
            foreach (var root in roots)
            {
                injectables.AddRange(DiContainer.InjectableBehaviours(root).Where(b => !(b is MonoInstaller) && !(b is Context)));
            }
            foreach (var installer in ScriptableObjectInstallers.Where(i => i != null))
            {
                Install(installer);
            }
            foreach (var installer in monoInstallers.Where(i => i != null))
            {
                Install(installer);
            }
            foreach (var behaviour in injectables)
            {
                if (behaviour != null)
                {
                    container.Inject(behaviour);
                }
            }
            container.ResolveNonLazy();
            kernel = gameObject.AddComponent<ContextKernel>();
            kernel.Setup(container);
        }

        private void Install(object installer)
        {
            container.Inject(installer);
            ((IInstaller)installer).InstallBindings();
        }
    }

    public class ProjectContext : Context
    {
        public const string ProjectContextResourcePath = "ProjectContext";

        private static ProjectContext instance;

        public static bool HasInstance
        {
            get { return instance != null; }
        }

        // The project context, made (and initialized) on first use.
        public static ProjectContext Instance
        {
            get
            {
                if (instance == null)
                {
                    InstantiateAndInitialize();
                }
                return instance;
            }
        }

        // Clones the Resources prefab "ProjectContext" (or makes an empty GameObject when there is none), keeps
        // it with DontDestroyOnLoad, then installs the MonoInstallers of its Installers list (or, when that is
        // empty, those on the clone's GameObject, in component order). As in Zenject 5, whose API the project
        // uses, the clone is active while its installers run (they may start coroutines).
        private static void InstantiateAndInitialize()
        {
            var prefab = Resources.Load<GameObject>(ProjectContextResourcePath);
            var gameObject = prefab == null ? new GameObject("ProjectContext") : Object.Instantiate(prefab);
            Object.DontDestroyOnLoad(gameObject);
            var context = gameObject.GetComponent<ProjectContext>();
            if (context == null)
            {
                context = gameObject.AddComponent<ProjectContext>();
            }
            instance = context;

            var container = new DiContainer();
            container.DefaultParent = gameObject.transform;
            var installers = context.Installers.Where(i => i != null).ToList();
            if (installers.Count == 0)
            {
                installers = gameObject.GetComponents<MonoInstaller>().ToList();
            }
            context.Build(container, installers, new[] { gameObject });
        }
    }

    // Zenject gives the scene context the earliest script execution order: it wakes before the scene.
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        private bool hasRun;

        private void Awake()
        {
            Run();
        }

        private void Run()
        {
            if (hasRun)
            {
                return;
            }
            hasRun = true;
            var project = ProjectContext.Instance;
            // The scene's root objects (a scene kept with DontDestroyOnLoad also holds the ProjectContext: not ours).
            var roots = gameObject.scene.GetRootGameObjects().Where(r => r.GetComponent<ProjectContext>() == null);
            Build(new DiContainer(project.Container), Installers, roots);
        }
    }
}
