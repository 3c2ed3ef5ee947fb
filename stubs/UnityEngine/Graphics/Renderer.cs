// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, LineRenderer and MeshFilter
// (Unity engine): holders of the materials, property block and settings that the code sets; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] sharedMaterialsValue = new Material[0];
        private PropertyValues propertyBlock = new PropertyValues();

        public bool enabled { get; set; } = true;

        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return sharedMaterialsValue.Length > 0 ? sharedMaterialsValue[0] : null; }
            set
            {
                if (sharedMaterialsValue.Length == 0)
                {
                    sharedMaterialsValue = new Material[1];
                }
                sharedMaterialsValue[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])sharedMaterialsValue.Clone(); }
            set { sharedMaterialsValue = (Material[])value.Clone(); }
        }

        // As in Unity, reading material(s) gives this renderer its own copies of the shared materials
        // (made once, then kept), so changing them does not change other renderers.
        public Material material
        {
            get
            {
                if (sharedMaterialsValue.Length == 0 || sharedMaterialsValue[0] == null)
                {
                    return null;
                }
                sharedMaterialsValue[0] = OwnCopy(sharedMaterialsValue[0]);
                return sharedMaterialsValue[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (var i = 0; i < sharedMaterialsValue.Length; i++)
                {
                    sharedMaterialsValue[i] = OwnCopy(sharedMaterialsValue[i]);
                }
                return (Material[])sharedMaterialsValue.Clone();
            }
            set { sharedMaterials = value; }
        }

        private Material OwnCopy(Material shared)
        {
            if (shared == null || ReferenceEquals(shared.owner, this))
            {
                return shared;
            }
            return new Material(shared) { name = shared.name + " (Instance)", owner = this };
        }

        /// <summary>
        /// A null block throws here when its properties are read, unlike Unity, where passing null
        /// clears the renderer's property block.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            propertyBlock.CopyFrom(properties.properties);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.properties.CopyFrom(propertyBlock);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            for (var i = 0; i < positions.Length && i < this.positions.Length; i++)
            {
                this.positions[i] = positions[i];
            }
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh sharedMeshValue;

        public Mesh sharedMesh
        {
            get { return sharedMeshValue; }
            set { sharedMeshValue = value; }
        }

        // As in Unity, the first read gives this filter its own copy of a shared mesh.
        public Mesh mesh
        {
            // With no mesh assigned this gives null, unlike Unity, which creates a new empty mesh,
            // assigns it to the filter and returns it.
            get
            {
                if (sharedMeshValue != null && !ReferenceEquals(sharedMeshValue.owner, this))
                {
                    sharedMeshValue = sharedMeshValue.CopyFor(this);
                }
                return sharedMeshValue;
            }
            set { sharedMeshValue = value; }
        }
    }
}
