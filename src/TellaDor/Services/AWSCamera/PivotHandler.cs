using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// The pivots of a type that the logic cameras go through: those under a root (a vehicle) or, without a root, all
    /// those of the scene (traffic vehicles come and go, so they are looked up each time). Keeps, for each logic camera
    /// and pivot type, the pivot it stands on, to give the next one in turn.
    /// </summary>
    public class PivotHandler : IDisposable
    {
        private readonly Dictionary<ILogicCamera, Dictionary<PIVOT_TYPE, int>> currentIndexes = new Dictionary<ILogicCamera, Dictionary<PIVOT_TYPE, int>>();

        public Pivot[] GetPivots(PIVOT_TYPE type, GameObject root)
        {
            IEnumerable<Pivot> pivots = ObjectUtil.IsNotNull(root) ? root.GetComponentsInChildren<Pivot>() : Object.FindObjectsOfType<Pivot>();
            return pivots.Where(pivot => pivot.Type == type).ToArray();
        }

        /// <summary>
        /// The pivot of the type at the index (null if there is none), which becomes the camera's current one.
        /// </summary>
        public Pivot Select(ILogicCamera camera, PIVOT_TYPE type, GameObject root, int index)
        {
            Pivot[] pivots = GetPivots(type, root);
            if (index < 0 || index >= pivots.Length)
            {
                return null;
            }
            Indexes(camera)[type] = index;
            return pivots[index];
        }

        /// <summary>
        /// The pivot of the type after the camera's current one, back to the first after the last (null if there is none).
        /// </summary>
        public Pivot Next(ILogicCamera camera, PIVOT_TYPE type, GameObject root)
        {
            int count = GetPivots(type, root).Length;
            if (count == 0)
            {
                return null;
            }
            int current;
            int next = Indexes(camera).TryGetValue(type, out current) ? (current + 1) % count : 0;
            return Select(camera, type, root, next);
        }

        private Dictionary<PIVOT_TYPE, int> Indexes(ILogicCamera camera)
        {
            Dictionary<PIVOT_TYPE, int> indexes;
            if (!currentIndexes.TryGetValue(camera, out indexes))
            {
                indexes = new Dictionary<PIVOT_TYPE, int>();
                currentIndexes.Add(camera, indexes);
            }
            return indexes;
        }

        public void Dispose()
        {
            currentIndexes.Clear();
        }
    }
}
