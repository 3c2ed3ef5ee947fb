using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace RouteCreator
{
    /// <summary>
    /// Custom list of nodes used in each line for a better management.
    /// Became much more logic and less computationally demanding, getting arrays when possible to increase performance.
    /// </summary>
    /// <typeparam name="T">Generic for circuit line nodes or waypoints</typeparam>
    public class CircuitLineNodeCustomList<T> : IEnumerable<T>, ICircuitLineArrayProvidable where T : INodeType
    {
        /// <summary>
        /// Cached copy of the list size, refreshed by UpdateNodeCount. Count() reads the list
        /// directly instead.
        /// </summary>
        private int _nodeCount = 0;

        /// <summary>
        /// Set by every mutator and by SetDirty. ControlPath, LineRendererPath and SettingsList
        /// rebuild the arrays on their next read and clear it, so repeated reads cost nothing until
        /// the next change.
        /// </summary>
        private bool _isDirty = false;

        public List<T> _list { get; private set; }
        /// <summary>
        /// Get how many nodes of the line it has
        /// </summary>
        public int nodeCount
        {
            get
            {
                return _nodeCount;
            }
        }

        public bool IsPartOfLineRenderPath { get; }

        FreeRouteNode.Settings[] _freeRouteNodeSettings;

        //Faster transform array instead of get it evety frame in a foreach with complexity O(n)+Garbage Collection

        private Transform[] _controlPath;

        /// <summary>
        /// Starts as an empty array, so LineRendererPath never returns null, even before the first
        /// rebuild.
        /// </summary>
        private Transform[] _lineRendererPath = new Transform[0];
        public CircuitLineNodeCustomList()
        {
            _list = new List<T>();
            // The list is new, so this is always a zero-length array. _isDirty stays false, so
            // both paths return empty arrays until the first change.
            _controlPath = new Transform[_list.Where(nodes => nodes.IsPartOfLineRenderPath).Count()]; 
        }

        public CircuitLineNodeCustomList(List<T> listArgument)
        {
            // The list is kept by reference. Edits made to it through the caller's reference do
            // not set the dirty flag or refresh nodeCount.
            _list = listArgument;
            _isDirty = true;
            UpdateNodeCount();
        }
        private void UpdateNodeCount()
        {
            _nodeCount = _list.Count();
        }
        /// <summary>
        /// When we use .Add function we sign the dirty flag with the active tag, in order to do not have to call an array calculation
        /// every time we query our circuit line transforms
        /// </summary>
        /// <param name="item"></param>
        public void Add(T item)
        {
            _list.Add(item);
            _isDirty = true;
            UpdateNodeCount();
        }
        /// <summary>
        /// When we use .Remove function we sign the dirty flag with the active tag, in order to do not have to call an array calculation
        /// every time we query our circuit line transforms
        /// </summary>
        /// <param name="item"></param>
        public void Remove(T item)
        {
            _list.Remove(item);
            _isDirty = true;
            UpdateNodeCount();
        }
        /// <summary>
        /// When we use .Remove function we sign the dirty flag with the active tag, in order to do not have to call an array calculation
        /// every time we query our circuit line transforms
        /// </summary>
        /// <param name="item"></param>
        public void RemoveAt(int i)
        {
            _list.RemoveAt(i);
            _isDirty = true;
            UpdateNodeCount();
        }

        public bool Contains(T item)
        {
            return _list.Contains(item);
        }

        public int Count()
        {
            return _list.Count;
        }

        public T this[int index]
        {
            get
            {
                return _list[index];
            }

            set
            {
                _list[index] = value;
            }
        }
        public void Clear()
        {
            _list.Clear();
            _isDirty = true;
            UpdateNodeCount();
        }
        /// <summary>
        /// Updates the list
        /// </summary>
        /// <param name="list"></param>
        public void Update(List<T> list)
        {
            _list = list;
            _isDirty = true;
        }
        /// <summary>
        /// Removes every node of the list when the predicate evaluates true
        /// </summary>
        /// <param name="predicate">Predicate of defined node type elements</param>
        public void RemoveAll(System.Predicate<T> predicate)
        {
            _list.RemoveAll(predicate);
            _isDirty = true;
        }
        /// <summary>
        /// Find the first node that evaluates with the predicate given
        /// </summary>
        /// <param name="predicate">Predicate of defined node type elements</param>
        /// <returns>First occurrence of a node in a list matching the predicate</returns>
        public T Find(System.Predicate<T> predicate)
        {
            return _list.Find(predicate);
        }
        /// <summary>
        /// Performs a insert in the list of the node given and sign the dirty flag with the active tag
        /// </summary>
        /// <param name="index">Index of line nodes list</param>
        /// <param name="item">Item type T (line nodes controller, waypoint controller) to be inserted in index</param>
        public void Insert(int index, T item)
        {
            // Lets a node that toggles its render-path membership mark the arrays dirty. Insert is
            // the only method here that subscribes, and inserting the same node twice subscribes
            // it twice.
            item.OnNodeToRendererPathEvent += SetDirty;
            _list.Insert(index, item);
            _isDirty = true;
            UpdateNodeCount(); 
        }

        public void ForEach(System.Action<T> action)
        {
            _list.ForEach(action);
        }
        /// <summary>
        /// If there are no nodes that not belong to the renderer path then the list should serialize and return false
        /// otherwise will serialize and return true to provide node information to serialize to the xml
        /// </summary>
        /// <returns></returns>
        public bool NodesInserted()
        {
            // True when at least one node lies outside the line renderer path. An empty list gives
            // false.
            return _list.Where(node => !node.IsPartOfLineRenderPath).Count() > 0;
        }

        /// <summary>
        /// Enables the dirty flag to update the transforms arrays
        /// </summary>
        public void SetDirty()
        {
            _isDirty = true;
        }

        /// <summary>
        /// When the user adds a new node, we sign the dirty flag with the active tag
        /// so when we add new nodes to transform arrays we update the new transforms to the arrays and not computing them every frame
        /// </summary>
        private void UpdateArrays()
        {
            // Both arrays are rebuilt together from the list and keep list order. The renderer
            // path is the control path minus the nodes off the render path. For example, 5 nodes
            // with 1 off the render path give arrays of 5 and 4.
            _controlPath = new Transform[_list.Count()];
            _controlPath = _list.Select(node => node.Transform).ToArray();
            _lineRendererPath = new Transform[_list.Where(node => node.IsPartOfLineRenderPath).Count()];
            _lineRendererPath = _list.Where(node => node.IsPartOfLineRenderPath).Select(node => node.Transform).ToArray();
        }

        /// <summary>
        /// Query for the raw list that contains the floor location of the line in a non-terrain fixed position
        /// Used to draw the line and to serialize it
        /// Include nodes that cannot go under terrain position
        /// </summary>
        /// <returns>Returns a custom circuit line array that should be stored for using as line renderer</returns>
        private Transform[] GetControlPath()
        {
            // One flag covers both arrays, because UpdateArrays always refreshes them together.
            if (_isDirty)
            {
                UpdateArrays();
                _isDirty = false;
            }
            return _controlPath;
        }

        /// <summary>
        /// Returns the cached array itself. Writing into it changes what later callers see until
        /// the next rebuild.
        /// </summary>
        public Transform[] ControlPath { get{ return GetControlPath(); } }
        /// <summary>
        /// Query for the raw list that contains the top location of the line in a non-terrain fixed y
        /// Used to draw the line renderer
        /// Only include nodes that are part of the line renderer path
        /// Separated because of when a node is a TM node and not a free route one the renderer should take place or not, according to the given settings
        /// </summary>
        /// <returns></returns>
        private Transform[] GetLineRendererPath()
        {
            if (_isDirty)
            {
                UpdateArrays();
                _isDirty = false;
            }
            return _lineRendererPath;
        }
        /// <summary>
        /// Same cached-array rule as ControlPath.
        /// </summary>
        public Transform[] LineRendererPath { get { return GetLineRendererPath();  } }
        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Convenience method to sylize the list nodes to settings, so it is clean in the other models after this method call
        /// </summary>
        /// <returns></returns>
        public List<Settings> SettingsList()
        {
            if (_isDirty)
            {
                UpdateArrays();
                _isDirty = false;
            }
            // Builds a new list on every call, in node order.
            return _list.Select(item => item.Settings).ToList();
        }
    }
}
