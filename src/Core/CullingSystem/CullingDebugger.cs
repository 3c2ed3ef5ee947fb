/*
 * Draws every culling sphere as an instanced mesh tinted by its current LOD, for visual debugging.
 * InitializeDebugger builds one matrix list per material and files each sphere's matrix under its
 * level. OnChangeSphere moves a sphere when the manager reports a state change, and Update draws
 * each list with its matching material while the manager's debug flag is on. FinalizeDebugger
 * empties and drops the lists and stops drawing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace Core.CullingSystem
{
    [RequireComponent(typeof(CullingManager))]
    public class CullingDebugger : MonoBehaviour
    {
        public Material[] lodMaterial = new Material[8];

        /// <summary>
        /// One list per entry of lodMaterial, indexed the same way, holding the matrices drawn with
        /// that material.
        /// </summary>
        private List<List<Matrix4x4>> transformList = new List<List<Matrix4x4>>();
    
        /// <summary>
        /// Remembers which list each sphere's matrix went into, so OnChangeSphere can find it
        /// again.
        /// </summary>
        private Dictionary<CullingSphere, int> spherePrevLevel = new Dictionary<CullingSphere, int>();

        private CullingManager cullingManager;

        private bool finalized;
        
        public Mesh mesh;

        public void InitializeDebugger()
        {
            cullingManager = GetComponent<CullingManager>();
            InitializeSpheres();
            finalized = false;
        }

        void InitializeSpheres()
        {
            InitializeTransformList(cullingManager.CullingSpheres);
        }

        public void FinalizeDebugger()
        {
            foreach (var matrices in transformList)
            {
                matrices.Clear();
            }

            transformList.Clear();
            transformList = null;
            spherePrevLevel.Clear();
            spherePrevLevel = null;
            finalized = true;
        }

        public void OnChangeSphere(CullingSphere cullingSphere)
        {
            var matrix = NewMatrixSphere(cullingSphere);
        
            // Removes the first matrix in the sphere's previous list that equals one rebuilt from
            // its current position and radius.
            transformList[spherePrevLevel[cullingSphere]].Remove
            (
                transformList[spherePrevLevel[cullingSphere]].Find
                (
                    e => e.Equals(matrix)
                )
            );
        
            SetMatrix(cullingSphere, matrix);
        }
    
        void InitializeTransformList(CullingSphere[] cullingSpheres)
        {
            for (var i = 0; i < lodMaterial.Length; i++)
            {
                transformList.Add(new List<Matrix4x4>());
            }

            foreach (var sphere in cullingSpheres)
                SetMatrix(sphere, NewMatrixSphere(sphere));
        }

        Matrix4x4 NewMatrixSphere(CullingSphere cullingSphere)
        {
            var matrix = new Matrix4x4();
            matrix.SetTRS(cullingSphere.transform.position, Quaternion.Euler(Vector3.zero), Vector3.one * cullingSphere.radius);
            return matrix;
        }

        void SetMatrix(CullingSphere cullingSphere, Matrix4x4 matrix)
        {
            // Visible spheres go to the list matching their LOD level, and spheres outside every
            // frustum go to the last list; with 8 materials, a visible sphere at level 2 goes to
            // list 2 and a hidden one to list 7.
            var lodIndex = cullingSphere.CurrentCullingStatus.isFrustumVisible ? (int)cullingSphere.CurrentCullingStatus.lodLevel : lodMaterial.Length - 1;
            // Graphics.DrawMeshInstanced accepts at most 1023 matrices per call, so a full list
            // drops the sphere and leaves its recorded level unchanged.
            if (transformList[lodIndex].Count < 1023)
            {
                transformList[lodIndex].Add(matrix);
                spherePrevLevel[cullingSphere] = lodIndex;
            }
        }

        void Update()
        {
            // Drawing stops once finalized, because the lists are then null.
            if (!cullingManager || !cullingManager.debug || finalized) 
                return;

            for (var i = 0; i < transformList.Count; i++)
            {
                Graphics.DrawMeshInstanced(mesh, 0, lodMaterial[i], transformList[i]);
            }
        }
    }
}
