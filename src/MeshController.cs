using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;

/// <summary>
/// One tile of a deformable mesh zone (DeformableMeshZone, which creates and initializes it). It shows its part of the
/// zone's height field in a high resolution mesh, gives a low resolution copy to the LOD and another to its collider
/// (both with the zone's collider factor of vertexes per side), and passes the machines' edits of its vertexes to the zone.
/// The tile's vertex x * Num_Y + z lies at (x * Length_X, height, z * Width_Y) from the tile and its height is the
/// zone's height [offsetZ + z, offsetX + x].
/// While dirty, each mUpdate brings the high resolution mesh up to date (its normals every NormalsRecalculateTime
/// seconds), the LOD mesh every MaxVisualFrame updates and the collider every MaxColFrame updates; the tile stops being
/// dirty when all of them (normals included) are up to date.
/// </summary>
public class MeshController : MonoBehaviour {

    [Tooltip("Malla de alta resolucion, la que se ve de cerca y la que modifican las maquinas")]
    [SerializeField] MeshFilter _highResMeshFilter;
    [Tooltip("Malla de baja resolucion, la que combina el LOD de la zona para verla de lejos")]
    [SerializeField] MeshFilter _lowResMeshFilter;

    [System.NonSerialized] public List<MeshController> mNeighbors = new List<MeshController>();
    [System.NonSerialized] public float totalSandManipulated;
    [System.NonSerialized] public int visualFrame;

    public int Num_X { get; set; }
    public int Num_Y { get; set; }
    public int Mesh_ID { get; set; }
    public float Length_X { get; set; }
    public float Width_Y { get; set; }
    public int Tiles { get; set; }
    public int MaxVisualFrame { get; set; }
    public int MaxColFrame { get; set; }
    public float NormalsRecalculateTime { get; set; }
    public float ColorModFactor { get; set; }
    public PhysicMaterial PhysicMaterial { get; set; }

    DeformableMeshZone _zone;
    int _offsetZ;
    int _offsetX;
    TileGrid _highRes;
    TileGrid _lowRes;
    TileGrid _colliderGrid;
    Mesh _colliderMesh;
    MeshCollider _collider;
    Material _graphicMaterial;
    bool _dirty;
    bool _highResPending;
    bool _normalsPending;
    bool _visualPending;
    bool _colliderPending;
    int _colFrame;
    float _normalsTime;

    public MeshFilter HighResMeshFilter {
        get { return _highResMeshFilter; }
    }

    public MeshFilter LowResMeshFilter {
        get { return _lowResMeshFilter; }
    }

    public Material GraphicMaterial {
        get { return _graphicMaterial; }
        set {
            _graphicMaterial = value;
            _highResMeshFilter.GetComponent<Renderer>().sharedMaterial = value;
            _lowResMeshFilter.GetComponent<Renderer>().sharedMaterial = value;
        }
    }

    public bool dirty {
        get { return _dirty; }
        set {
            _dirty = value;
            if (value) {
                _highResPending = _visualPending = _colliderPending = true;
            }
        }
    }

    public MeshFilter getHighResMeshFilter() {
        return _highResMeshFilter;
    }

    public void Set_Dirty(bool value) {
        dirty = value;
    }

    public void Initialize(ref float[,] vertexArray, ref VextexModification[,] vertexModified, int offsetZ, int offsetX, DeformableMeshZone zone) {
        _zone = zone;
        _offsetZ = offsetZ;
        _offsetX = offsetX;

        int lowX = Mathf.Max(2, Mathf.RoundToInt((Num_X - 1) * zone.ColliderFactor) + 1);
        int lowZ = Mathf.Max(2, Mathf.RoundToInt((Num_Y - 1) * zone.ColliderFactor) + 1);
        _highRes = new TileGrid(this, Num_X, Num_Y);
        _lowRes = new TileGrid(this, lowX, lowZ);
        _colliderGrid = new TileGrid(this, lowX, lowZ);

        _highResMeshFilter.mesh = _highRes.CreateMesh();
        _lowResMeshFilter.mesh = _lowRes.CreateMesh();
        _colliderMesh = _colliderGrid.CreateMesh();
        _collider = GetComponent<MeshCollider>();
        _collider.sharedMesh = _colliderMesh;
        _normalsTime = Time.time;
        dirty = true;
    }

    /// <summary>
    /// Sets the height of a vertex of the high resolution mesh (in its local coordinates); what the zone takes away
    /// (positive) or adds (negative) counts in totalSandManipulated.
    /// </summary>
    public void SetPointInMesh(Vector3 vertex, float height, bool smooth) {
        totalSandManipulated += _zone.SetPoint(Mesh_ID, VertexIndex(vertex), height, smooth);
    }

    /// <summary>
    /// Makes the zone crumble the given vertexes (of the high resolution mesh) with its own crumble factor.
    /// </summary>
    public void CrumbleMesh(List<Vector3> vertexes, float crumbleFactor) {
        int[] indexes = new int[vertexes.Count];
        for (int i = 0; i < indexes.Length; i++) {
            indexes[i] = VertexIndex(vertexes[i]);
        }
        _zone.SetAuxValuesForSmooth(Mesh_ID, indexes, crumbleFactor);
    }

    public void mUpdate(ref float[,] vertexArray, ref VextexModification[,] vertexModified) {
        visualFrame++;
        _colFrame++;
        bool visual = _visualPending && visualFrame >= MaxVisualFrame;
        bool collider = _colliderPending && _colFrame >= MaxColFrame;
        _visualPending &= !visual;
        _colliderPending &= !collider;
        bool last = !_visualPending && !_colliderPending;
        bool normalsTime = last || Time.time - _normalsTime >= NormalsRecalculateTime;

        if (_highResPending || (_normalsPending && normalsTime)) {
            _highRes.Refresh(_highResMeshFilter.sharedMesh, vertexArray, normalsTime);
            _highResPending = false;
            _normalsPending = !normalsTime;
            if (normalsTime) {
                _normalsTime = Time.time;
            }
        }
        if (visual) {
            visualFrame = 0;
            _lowRes.Refresh(_lowResMeshFilter.sharedMesh, vertexArray, true);
        }
        if (collider) {
            _colFrame = 0;
            _colliderGrid.Refresh(_colliderMesh, vertexArray, false);
            _collider.sharedMesh = null;
            _collider.sharedMesh = _colliderMesh;
        }
        _dirty = !last || _normalsPending;
    }

    public void Dispose() {
        mNeighbors.Clear();
        Destroy(_highResMeshFilter.sharedMesh);
        Destroy(_lowResMeshFilter.sharedMesh);
        Destroy(_colliderMesh);
        _highRes = _lowRes = _colliderGrid = null;
        _zone = null;
    }

    int VertexIndex(Vector3 vertex) {
        return Mathf.RoundToInt(vertex.x / Length_X) * Num_Y + Mathf.RoundToInt(vertex.z / Width_Y);
    }

    float Height(float[,] heights, int z, int x) {
        return heights[Mathf.Clamp(z, 0, heights.GetLength(0) - 1), Mathf.Clamp(x, 0, heights.GetLength(1) - 1)];
    }

    // The normal of the zone's height field at a vertex: the tiles share the field, so their edges match.
    Vector3 Normal(float[,] heights, int z, int x) {
        return new Vector3((Height(heights, z, x - 1) - Height(heights, z, x + 1)) / (2 * Length_X), 1,
            (Height(heights, z - 1, x) - Height(heights, z + 1, x)) / (2 * Width_Y)).normalized;
    }

    /// <summary>
    /// A grid of vertexes of the tile that samples its vertexes evenly (all of them in the high resolution grid).
    /// </summary>
    class TileGrid {
        readonly MeshController _tile;
        readonly int[] _x;
        readonly int[] _z;
        readonly Vector3[] _vertices;
        readonly Vector3[] _normals;

        public TileGrid(MeshController tile, int sideX, int sideZ) {
            _tile = tile;
            _x = Samples(tile.Num_X, sideX);
            _z = Samples(tile.Num_Y, sideZ);
            _vertices = new Vector3[sideX * sideZ];
            _normals = new Vector3[sideX * sideZ];
            for (int x = 0; x < sideX; x++) {
                for (int z = 0; z < sideZ; z++) {
                    _vertices[x * sideZ + z] = new Vector3(_x[x] * tile.Length_X, 0, _z[z] * tile.Width_Y);
                    _normals[x * sideZ + z] = Vector3.up;
                }
            }
        }

        static int[] Samples(int tileSide, int side) {
            int[] samples = new int[side];
            for (int i = 0; i < side; i++) {
                samples[i] = Mathf.RoundToInt(i * (tileSide - 1f) / (side - 1));
            }
            return samples;
        }

        public Mesh CreateMesh() {
            int sideX = _x.Length;
            int sideZ = _z.Length;
            Vector2[] uv = new Vector2[_vertices.Length];
            int[] triangles = new int[(sideX - 1) * (sideZ - 1) * 6];
            int t = 0;
            for (int x = 0; x < sideX; x++) {
                for (int z = 0; z < sideZ; z++) {
                    uv[x * sideZ + z] = new Vector2(_x[x] / (_tile.Num_X - 1f), _z[z] / (_tile.Num_Y - 1f));
                    if (x < sideX - 1 && z < sideZ - 1) {
                        int a = x * sideZ + z;
                        int c = a + sideZ;
                        triangles[t++] = a;
                        triangles[t++] = a + 1;
                        triangles[t++] = c + 1;
                        triangles[t++] = a;
                        triangles[t++] = c + 1;
                        triangles[t++] = c;
                    }
                }
            }
            Mesh mesh = new Mesh();
            mesh.vertices = _vertices;
            mesh.normals = _normals;
            mesh.uv = uv;
            mesh.triangles = triangles;
            return mesh;
        }

        public void Refresh(Mesh mesh, float[,] heights, bool normals) {
            int sideZ = _z.Length;
            for (int x = 0; x < _x.Length; x++) {
                for (int z = 0; z < sideZ; z++) {
                    int gz = _tile._offsetZ + _z[z];
                    int gx = _tile._offsetX + _x[x];
                    _vertices[x * sideZ + z].y = heights[gz, gx];
                    if (normals) {
                        _normals[x * sideZ + z] = _tile.Normal(heights, gz, gx);
                    }
                }
            }
            mesh.vertices = _vertices;
            if (normals) {
                mesh.normals = _normals;
            }
        }
    }
}
