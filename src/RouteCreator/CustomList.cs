/*
 * Wraps a list of FreeRouteNode objects and lazily caches three arrays derived from it: every
 * node's transform, the transforms of nodes flagged IsPartOfLineRenderPath, and every node's
 * settings. Most mutating methods set a dirty flag, and nodes added through Insert can also set it
 * through their onNodeToRendererPathEvent. Reading ControlPath, LineRendererPath or NodeSettings
 * while the flag is set rebuilds all three arrays together and clears the flag. Later reads reuse
 * the cache until the next change.
 */
namespace RouteCreator
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    public class CustomList<T> : ICustomArrayProvidable, IEnumerable<FreeRouteNode>
    {
        public List<FreeRouteNode> _list
        {
            get;
            private set;
        }
        /// <summary>
        /// Cached count that only the methods calling UpdateNodeCount refresh; Count() reads the
        /// list directly instead.
        /// </summary>
        public int NodeCount
        {
            get { return _nodeCount; }

        }
        private int _nodeCount;

        public CustomList()
        {
            _list = new List<FreeRouteNode>();
            // The list is empty here, so the control path starts as a zero-length array.
            _controlPath = new Transform[_list.Where(nodes => nodes.IsPartOfLineRenderPath).Count()];
        }
        public CustomList(List<FreeRouteNode> listArgument)
        {
            // Keeps the caller's list object rather than a copy, so changes made through either
            // reference are shared.
            _list = listArgument;
            _isDirty = true;
            UpdateNodeCount();
        }
        private void UpdateNodeCount()
        {
            _nodeCount = _list.Count();
        }
        public void Add(FreeRouteNode item)
        {
            _list.Add(item);
            _isDirty = true;
            UpdateNodeCount();
        }
        public void Remove(FreeRouteNode item)
        {
            _list.Remove(item);
            _isDirty = true;
            UpdateNodeCount();
        }
        public void RemoveAt(int i)
        {
            _list.RemoveAt(i);
            _isDirty = true;
            UpdateNodeCount();
        }
        public bool Contains(FreeRouteNode item)
        {
            return _list.Contains(item);
        }
        public int Count()
        {
            return _list.Count;
        }
        public FreeRouteNode this[int index]
        {
            get => _list[index];
            set => _list[index] = value;
        }
        public void Clear()
        {
            _list.Clear();
            _isDirty = true;
            UpdateNodeCount();
        }
        public void Update(List<FreeRouteNode> list)
        {
            _list = list;
            _isDirty = true;
        }
        public void RemoveAll(Predicate<FreeRouteNode> predicate)
        {
            _list.RemoveAll(predicate);
            _isDirty = true;
            UpdateNodeCount();
        }
        public FreeRouteNode Find(Predicate<FreeRouteNode> predicate)
        {

            return _list.Find(predicate);
        }
        public void Insert(int index, FreeRouteNode item)

        {
            // Subscribing lets the node mark the caches stale whenever it raises
            // onNodeToRendererPathEvent, without going through this list.
            item.onNodeToRendererPathEvent += SetDirty;
            _list.Insert(index, item);
            _isDirty = true;
            UpdateNodeCount();
        }
        public void ForEach(Action<FreeRouteNode> action)
        {
            _list.ForEach(action);
        }

        public bool NodesInserted()
        {
            // True when at least one node is left out of the line renderer path.
            return _list.Where(node => !node.IsPartOfLineRenderPath).Count() > 0;
        }
        private bool _isDirty { get; set; }
        public void SetDirty()
        {
            _isDirty = true;
        }
        FreeRouteNode.Settings[] _freeRouteNodeSettings;
        /// <summary>
        /// Example: nodes A (flagged), B (not flagged) and C (flagged) give control path [A, B, C],
        /// line renderer path [A, C] and three settings entries, all in list order.
        /// </summary>
        private void UpdateArrays()
        {
            _controlPath = new Transform[_list.Count()];
            _controlPath = _list.Select(node => node.transform).ToArray();
            _lineRendererPath = new Transform[_list.Where(node => node.IsPartOfLineRenderPath).Count()];
            _lineRendererPath = _list.Where(node => node.IsPartOfLineRenderPath).Select(node => node.transform).ToArray();
            _freeRouteNodeSettings = new FreeRouteNode.Settings[_list.Count];
            _freeRouteNodeSettings = _list.Select(node => node.GetSettings).ToArray();
        }
        Transform[] _controlPath;
        private Transform[] GetControlPath()
        {
            if (_isDirty)
            {
                UpdateArrays();
                // Cleared only after the rebuild, so one rebuild serves all three cached arrays.
                _isDirty = false;
            }
            return _controlPath;
        }
        public Transform[] ControlPath
        {
            get => GetControlPath();
        }
        Transform[] _lineRendererPath;
        private Transform[] GetLineRendererPath()
        {
            if (_isDirty)
            {
                UpdateArrays();
                _isDirty = false;
            }
            return _lineRendererPath;
        }
        public Transform[] LineRendererPath
        {

            get => GetLineRendererPath();
        }
        private IEnumerable<FreeRouteNode.Settings> GetNodeSettingsArray()
        {
            if (_isDirty)
            {
                UpdateArrays();
                _isDirty = false;
            }
            return _freeRouteNodeSettings.AsEnumerable();
        }

        public IEnumerable<FreeRouteNode.Settings> NodeSettings
        {
            get => GetNodeSettingsArray();
            // Replaces the cached settings directly without touching the dirty flag; the next
            // rebuild overwrites them with settings read from the nodes.
            set
            {
                _freeRouteNodeSettings = new FreeRouteNode.Settings[value.Count()];
                _freeRouteNodeSettings = value.ToArray();
            }
        }

        public IEnumerator<FreeRouteNode> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
