// Stand-in for UnityEngine.Mesh and CombineInstance (Unity engine): a mesh's vertex data as held arrays
// (the getters return copies, as Unity's do), with its bounds computed from them; CombineMeshes merges.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh { get; set; }

        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] verticesValue = new Vector3[0];
        private Vector3[] normalsValue = new Vector3[0];
        private Vector4[] tangentsValue = new Vector4[0];
        private Vector2[] uvValue = new Vector2[0];
        private Color[] colorsValue = new Color[0];
        private int[] trianglesValue = new int[0];

        // The mesh filter whose own copy this is (made when its mesh was read), if any.
        internal MeshFilter owner;

        public Mesh()
        {
        }

        internal Mesh CopyFor(MeshFilter filter)
        {
            return new Mesh
            {
                name = name + " Instance",
                owner = filter,
                verticesValue = verticesValue,
                normalsValue = normalsValue,
                tangentsValue = tangentsValue,
                uvValue = uvValue,
                colorsValue = colorsValue,
                trianglesValue = trianglesValue,
                bounds = bounds
            };
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])verticesValue.Clone(); }
            set
            {
                verticesValue = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])normalsValue.Clone(); }
            set { normalsValue = (Vector3[])value.Clone(); }
        }

        public Vector4[] tangents
        {
            get { return (Vector4[])tangentsValue.Clone(); }
            set { tangentsValue = (Vector4[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])colorsValue.Clone(); }
            set { colorsValue = (Color[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvValue.Clone(); }
            set { uvValue = (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])trianglesValue.Clone(); }
            set { trianglesValue = (int[])value.Clone(); }
        }

        // Recomputed, as in Unity, whenever the vertices change.
        public Bounds bounds { get; private set; }

        private void RecalculateBounds()
        {
            if (verticesValue.Length == 0)
            {
                bounds = default(Bounds);
                return;
            }
            var result = new Bounds(verticesValue[0], Vector3.zero);
            foreach (var vertex in verticesValue)
            {
                result.Encapsulate(vertex);
            }
            bounds = result;
        }

        // Builds one mesh of all the instances' vertices (moved by their transforms), uvs and triangles.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            var newVertices = new List<Vector3>();
            var newNormals = new List<Vector3>();
            var newUv = new List<Vector2>();
            // mergeSubMeshes is ignored: all triangles go into one list, where Unity, given false,
            // makes a submesh of each instance.
            var newTriangles = new List<int>();
            foreach (var instance in combine)
            {
                if (instance.mesh == null)
                {
                    continue;
                }
                var offset = newVertices.Count;
                var source = instance.mesh;
                for (var i = 0; i < source.verticesValue.Length; i++)
                {
                    newVertices.Add(instance.transform.MultiplyPoint3x4(source.verticesValue[i]));
                    newNormals.Add(i < source.normalsValue.Length ? instance.transform.MultiplyVector(source.normalsValue[i]).normalized : Vector3.zero);
                    newUv.Add(i < source.uvValue.Length ? source.uvValue[i] : Vector2.zero);
                }
                foreach (var index in source.trianglesValue)
                {
                    newTriangles.Add(index + offset);
                }
            }
            verticesValue = newVertices.ToArray();
            normalsValue = newNormals.ToArray();
            uvValue = newUv.ToArray();
            // Tangents are emptied and colors are left as they were, where Unity combines both.
            tangentsValue = new Vector4[0];
            trianglesValue = newTriangles.ToArray();
            RecalculateBounds();
        }
    }
}
