/*
 * Keeps one square height grid for a whole digging area and draws it through a grid of
 * MeshController tiles, where neighbouring tiles share their edge vertices. InitZone sizes the
 * grid, spawns and links the tiles, loads heights from textures and lets the sand settle. After
 * that, callers change heights through SetPoint or AddOrRemoveInPoint: these write the shared
 * array, optionally queue points for crumbling and flag as dirty the tiles that touch the changed
 * vertex. On the non-client side, one coroutine periodically rebuilds dirty tiles and runs a
 * crumbling pass, and a second reports the rebuilt tile indices to the mining operations service
 * every half second. Crumbling spreads as a wavefront: each pass moves sand from too-steep points
 * onto lower neighbours and hands the touched neighbours to the next pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ProSimu.Services;
using Zenject;
using TellaDor.SimulatorModes;

namespace TellaDor.Services
{
    /// <summary>
    /// InitZone must run before other members touch the grid; Update reads the inspector flags
    /// every frame, and m_adaptate or m_save set before initialisation would read arrays that are
    /// not allocated yet.
    /// </summary>
    public class DeformableMeshZone : MonoBehaviour
    {
        #region Serialization

        [SerializeField]
        [Tooltip("Numero de tiles por lado. La zona estara formada por num_of_tiles^2")]
        private int _numOfTiles = 4;
        [Tooltip("Este valor indica cuanto mide cada lado de los tiles cuadrados que forman la zona")]
        [SerializeField]
        private int _tileSideSize = 20;
        /// <summary>
        /// Together with _numOfTiles this sets the grid. The shared array has _numOfTiles *
        /// _verticesPerTileSide vertices per side, but neighbouring tiles share their edge row and
        /// column, so tile n starts at index n * (_verticesPerTileSide - 1); with 4 tiles of 20 the
        /// array is 80 wide and the tiles reach index 76.
        /// </summary>
        [Range(2, 252)]
        [Tooltip("Numero de vertices por cada lado de los tiles que forman la zona. Viene dado por la limitacion de vertices de Unity")]
        [SerializeField]
        private int _verticesPerTileSide = 20;
        [SerializeField]
        [Tooltip("La cantidad máxima de partículas que pueden aparecer al mismo tiempo en la malla")]
        private int particlesAmount = 10;
        [SerializeField]
        [Tooltip("Factor de interpolación para el cambio gradual de color de un vértice. A más alto el valor más rápido cambiará de color")]
        private float _colorModFactor = .25f;
        /// <summary>
        /// Scale for every texture conversion: grey 1 in the height or limit map becomes this
        /// height, and FileSavePNG divides by it to turn heights back into grey.
        /// </summary>
        [SerializeField]
        [Tooltip("Altura maxima global, aplicable cuando no hay mapa de alturas maximas activo")]
        private float _maxHeight = 100f;
        /// <summary>
        /// Consulted only by SetPoint(int, int, float, bool) when no limit texture is set; a
        /// requested height below it is rejected there.
        /// </summary>
        [SerializeField]
        [Tooltip("Altura minima que puede alcanzar el mapa. Habria que sacarlo a la maquina que excava")]
        private float _minHeight = -10f;
        [SerializeField]
        [Tooltip("Multiplicador de vertices para el collider de la malla.")]
        private float _colliderFactor = .5f;
        /// <summary>
        /// A neighbour is acted on only when its height differs from the checked point by more than
        /// this value, so lower values let flatter slopes collapse.
        /// </summary>
        [SerializeField]
        [Tooltip("Factor de desmoronamiento de la arena, a más bajo el valor, menos inclinación necesita para desmoronarse")]
        private float _crumbleFactor = .7f;
        /// <summary>
        /// Factor for points queued through SetAuxValuesForSmooth; each call overwrites it, so all
        /// aux points pending for one pass share the last value given.
        /// </summary>
        private float _auxCrumbleFactor = .7f;
        [SerializeField]
        [Tooltip("Cada MaxFrame frames, las mallas checkean con sus alrededores para hacer correcciones de aspecto visual")]
        private int _maxVisualFrame = 10;
        [SerializeField]
        [Tooltip("Cada MaxFrame frames, las mallas checkean con sus alrededores para hacer correcciones del collider")]
        private int _maxColFrame = 10;
        [SerializeField]
        [Tooltip("Cada normalsRecalculateTime segundos, las mallas recalculan el mapa de normales. ")]
        private float _normalsRecalculateTime = 10;
        /// <summary>
        /// Interval in seconds of the refresh coroutine; since that coroutine runs one crumbling
        /// pass per tick, it also sets how fast a collapse spreads.
        /// </summary>
        [SerializeField]
        [Tooltip("Cada cuanto tiempo se actualiza el aspecto visual de las mallas.")]
        private float _meshRefreshRate = 0.1f;

        #endregion

        #region Public Properties

        /// <summary>
        /// Tiles indexed meshrow * NumOfTiles + meshcol; InitZone allocates a new array, so
        /// anything assigned here earlier is replaced.
        /// </summary>
        public MeshController[] ArrayMesh
        {
            get
            {
                return _arrayMesh;
            }
            set
            {
                this._arrayMesh = value;
            }
        }

        public float ColliderFactor
        {
            get
            {
                return _colliderFactor;
            }
            set
            {
                _colliderFactor = value;
            }
        }

        public int TileSideSize
        {
            get { return _tileSideSize; }
        }

        public int VerticesPerTileSide
        {
            get { return _verticesPerTileSide; }
        }

        public int NumOfTiles
        {
            get { return _numOfTiles; }
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Exposes the live height grid, indexed [x, y] in shared-edge vertex coordinates; the same
        /// field is passed by ref to each tile's mUpdate.
        /// </summary>
        public float[,] VertexArray
        {
            get { return _vertexArray; }
            set { _vertexArray = value; }
        }

        public string VehicleName
        {
            get { return _vehicleName; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Frontier of global grid points that the next SmoothTerrain pass checks; the pass
        /// replaces it with the neighbours it touched.
        /// </summary>
        private HashSet<Vector2> _smoothPoints = new HashSet<Vector2>();
        /// <summary>
        /// Extra points checked in the next pass with _auxCrumbleFactor instead of _crumbleFactor,
        /// then dropped.
        /// </summary>
        private HashSet<Vector2> _auxSmoothPoints = new HashSet<Vector2>();
        /// <summary>
        /// A change within _verticesPerTileSide / this many vertices of a tile edge also dirties
        /// the neighbouring tiles: 5 vertices for tiles of 20.
        /// </summary>
        private int _numOfDivision = 4;
        /// <summary>
        /// Tiles rebuilt by the refresh coroutine and not yet reported; the reporting coroutine
        /// drains it.
        /// </summary>
        private List<int> _tilesModified = new List<int>();
        /// <summary>
        /// Radius in vertices of the circle SetVertexModified marks around each changed vertex.
        /// </summary>
        private int _paintRadius = 5;

        [SerializeField]
        private MeshController[] _arrayMesh;
        [SerializeField]
        [Tooltip("Prefab de partículas que van a aparecer cuando se produce desmoronamiento en la malla deformable")]
        private ParticleSystem sandParticles;
        /// <summary>
        /// Next pool slot PlayParticles will reuse.
        /// </summary>
        private int currentParticle;
        private ParticleSystem[] particlesArray;
        [SerializeField]
        [Tooltip("Mapa de alturas inicial")]
        private Texture2D _heightMap;
        [SerializeField]
        [Tooltip("Textura que marca los limites del mapa de alturas \"por arriba\"")]
        private Texture2D _limitHeightmap;
        /// <summary>
        /// Per-vertex lower bound built from _limitHeightmap; null when no texture is set, in which
        /// case _minHeight applies.
        /// </summary>
        private float[,] _limitHeight;
        [Tooltip("Material grafico para el terreno")]
        [SerializeField]
        private Material _graphicMaterial;
        [Tooltip("Material fisico para el terreno")]
        [SerializeField]
        private PhysicMaterial _physicMaterial;
        [SerializeField]
        [Tooltip("el prefab que da forma a las baldosas que forman la malla")]
        private GameObject _tilePrefab;
        [SerializeField]
        [Tooltip("Indica qué vehiculo va a operar sobre esta zona.")]
        private string _vehicleName;
        [Tooltip("id de la malla deformable")]
        [SerializeField]
        private int _id;
        [Tooltip("Para que la arena se pinte de otro color al ser manipulada. DESARROLLO PENDIENTE.")]
        public bool m_paint;
        [Tooltip("Al presionarse, iguala el mapa de alturas de la malla deformable a la malla del terreno que tenga debajo.")]
        public bool m_adaptate;
        [Tooltip("Salva el mapa de alturas actual en la carpeta HeightMaps")]
        public bool m_save;
        /// <summary>
        /// Recomputed on each refresh tick as the sum of the tiles' own counters.
        /// </summary>
        [SerializeField]
        [Tooltip("Es la cantidad de arena que se ha manipulado desde que se pulsó reset. Un número negativo quiere decir que se está subiendo más altura de la que se baja en la arena al manipularla, o sea qu3 se está creando arena de más. Y viceversa con u numero positivo")]
        private float totalSandManipulated;
        [Tooltip("Resetea el contador de totalSandManipulated, util para el debugeo cuando compruebas si una maquina está creando o destruyendo arena al manipularla")]
        public bool reset;
        /// <summary>
        /// Resolved with LayerMask.NameToLayer for the upward obstacle raycast in BreakHeights,
        /// which only runs after InitZone has finished.
        /// </summary>
        [Tooltip("El layer que bloquea el desmoronamiento de la arena cuando se detecta sobre ella")]
        public string _obstacleLayer;
        private float[,] _vertexArray;
        private Mesh _mesh;
        /// <summary>
        /// Paint state per vertex, same size and indexing as _vertexArray; written only while
        /// m_paint is true.
        /// </summary>
        private VextexModification[,] _vertexModified;

        /// <summary>
        /// World distance between adjacent vertices, _tileSideSize / _verticesPerTileSide: 20 / 20
        /// gives 1.
        /// </summary>
        private float _squareSize;
        /// <summary>
        /// False during the initial settle in InitZone so no raycasts run then; true afterwards.
        /// </summary>
        private bool _beCarefulWithObstacles;
        #endregion

        /// <summary>
        /// Width in vertices of the edge band that Check_Mesh_Dirty treats as shared with
        /// neighbouring tiles.
        /// </summary>
        private int _squareDivNum;
        private int _verticesPerMeshZoneSide;

        /// <summary>
        /// Reused hit result for the raycasts in BreakHeights and Adaptate.
        /// </summary>
        private RaycastHit _hit;

        /// <summary>
        /// Scratch slots used while building and linking tiles.
        /// </summary>
        private GameObject auxNewMesh;
        private MeshController auxMeshController;

        /// <summary>
        /// Optional: when null, CreateTilesMesh falls back to GameObject.Instantiate.
        /// </summary>
        [Inject]
        private IGameObjectCreationService _gameObjectCreationService = null;

        [Inject]
        private IMiningOperationsService _miningOperationsService = null;

        /// <summary>
        /// Read without a null check in InitZone, so it must be injected before InitZone runs.
        /// </summary>
        [Inject]
        private ISimulatorModes simMode;

        #region Init Methods

        /// <summary>
        /// Order matters: sizes are derived first because every later step uses them; arrays must
        /// exist before tiles are initialised with references to them; neighbours are linked once
        /// all tiles exist; heights load after tiles are created dirty. A client gets neither
        /// coroutine from here, while replay mode still gets one immediate rebuild.
        /// </summary>
        public void InitZone(bool isClient = false)
        {
            
            _verticesPerMeshZoneSide = _numOfTiles * _verticesPerTileSide;
            // 20 vertices per side gives 5; integer division makes it 0 for fewer than 4 vertices
            // per side.
            _squareDivNum = _verticesPerTileSide / _numOfDivision;
            _squareSize = ((float)_tileSideSize) / ((float)_verticesPerTileSide);
            _arrayMesh = new MeshController[_numOfTiles * _numOfTiles];
            _vertexArray = new float[_verticesPerMeshZoneSide, _verticesPerMeshZoneSide];
            _vertexModified = new VextexModification[_verticesPerMeshZoneSide, _verticesPerMeshZoneSide];

            InstantiateParticles(sandParticles);

            InitMesh();
            CreateTilesMesh();
            AddTilesNeighbors();
            LoadHeight();

            // Passes repeat until the frontier is empty, which settles every slope steeper than
            // _crumbleFactor left by the height map; obstacle raycasts are off for this loop.
            SmoothInit();//Initi with all points
            _beCarefulWithObstacles = false;
            while (_smoothPoints.Count > 0)
            {
                SmoothTerrain();
            }
            
            if (!isClient)
            {
                // Rebuilds all dirty tiles now so the loaded terrain shows before the first
                // coroutine tick.
                UpdateTerrain();//Instant
                StartCoroutine(UpdateTerrain(_meshRefreshRate));
                NetUpdatingMeshes();
            }

            if (simMode.IsReplayMode())
            {
                UpdateTerrain();//Instant
            }

            // From here on, crumbling does not move sand into cells that have an object on
            // _obstacleLayer above them.
            _beCarefulWithObstacles = true;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// One crumbling pass. Each frontier point is checked against its neighbours by
        /// BreakHeights, and every neighbour it reports joins the next frontier; the HashSet keeps
        /// each point once. Queued aux points are handled in the same pass with their own factor.
        /// Repeated calls spread a disturbance ring by ring until no reported neighbour differs by
        /// more than the factor; then the frontier is empty and a pass does nothing.
        /// </summary>
        private void SmoothTerrain()
        {
            HashSet<Vector2> newSmoothTerrain = new HashSet<Vector2>();
            Vector2[] pointsAffected;
            int countPoints;
            foreach (Vector2 point in _smoothPoints)
            {
                countPoints = BreakHeights(point, _crumbleFactor, out pointsAffected);
                for (int i = 0; i < countPoints; i++)
                {
                    if (!newSmoothTerrain.Contains(pointsAffected[i]))
                    {
                        newSmoothTerrain.Add(pointsAffected[i]);
                    }
                }
            }
            if (_auxSmoothPoints.Count > 0)
            {
                foreach (Vector2 point in _auxSmoothPoints)
                {
                    countPoints = BreakHeights(point, _auxCrumbleFactor, out pointsAffected);
                    for (int i = 0; i < countPoints; i++)
                    {
                        if (!newSmoothTerrain.Contains(pointsAffected[i]))
                        {
                            newSmoothTerrain.Add(pointsAffected[i]);
                        }
                    }
                }
                _auxSmoothPoints.Clear();
            }
            _smoothPoints.Clear();
            _smoothPoints = new HashSet<Vector2>(newSmoothTerrain);
            newSmoothTerrain.Clear();
            newSmoothTerrain = null;
            pointsAffected = null;
        }

        /// <summary>
        /// Salva el mapa de alturas actual en un fichero
        /// </summary>
        public void Save_Height()
        {
            StartCoroutine("FileSavePNG");
        }

        /// <summary>
        /// Waits for the end of the frame, so changes made during the current frame are in the
        /// export. Each height is written as grey = height / _maxHeight, and pixel index Y * width
        /// + X puts the array's first index on the texture's horizontal axis.
        /// </summary>
        private IEnumerator FileSavePNG()
        {
            yield return new WaitForEndOfFrame();
            int width = this._verticesPerMeshZoneSide;
            int height = this._verticesPerMeshZoneSide;
            Color[] colors = new Color[width * height];
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.wrapMode = TextureWrapMode.Clamp;
            for (int X = 0; X < width; X++)
            {
                for (int Y = 0; Y < height; Y++)
                {
                    float height2 = _vertexArray[X, Y] / _maxHeight;
                    Color color = new Color(height2, height2, height2, 1.0f);
                    colors[Y * width + X] = color;
                }
            }
            tex.SetPixels(colors);
            tex.Apply();
            byte[] bytes = tex.EncodeToPNG();
            Destroy(tex);
            string dirPath = Application.dataPath + "/HeightMaps";
            if (!Directory.Exists(dirPath))
                Directory.CreateDirectory(dirPath);
            // Picks the first free name among Heightmap1 to Heightmap9: with 1 and 2 present, the
            // export goes to Heightmap3. When all nine exist, k ends at 10, and Heightmap1 is
            // deleted and written again, so later saves keep replacing file 1.
            int k = 1;
            for (k = 1; k < 10; k++)
                if (!File.Exists(dirPath + "/Heightmap" + k + ".png"))
                {
                    break;
                }
            if (k == 10)
            {
                k = 1;
                if (File.Exists(dirPath + "/Heightmap" + 1 + ".png"))
                {
                    File.Delete(dirPath + "/Heightmap" + 1 + ".png");
                }
            }
            File.WriteAllBytes(dirPath + "/Heightmap" + k + ".png", bytes);
            yield break;
        }

        /// <summary>
        /// Updates the terrain at some point.
        /// </summary>
        /// <param name="mesh_ID">Mesh Identifier</param>
        /// <param name="vertex">Vertex.</param>
        /// <param name="value_of_digg">Value of digg.</param>
        /// <param name="smooth">If set to <c>true</c> the terrain will try to smooth near points</param>
        public void AddOrRemoveInPoint(int mesh_ID, int vertex, float value_of_digg, bool smooth = false)
        {
            row = vertex / _verticesPerTileSide;
            col = vertex % _verticesPerTileSide;
            meshrow = mesh_ID / _numOfTiles;
            meshcol = mesh_ID % _numOfTiles;
            AddOrRemoveInPoint(col, row, meshcol, meshrow, value_of_digg, smooth);
            Check_Mesh_Dirty(col, row, meshcol, meshrow);
        }

        /// <summary>
        /// Takes a global grid point and splits it by _verticesPerTileSide - 1 to match the shared
        /// edges: with 20 per side, x = 19 gives tile column 1, col 0, and x = 45 gives tile 2, col
        /// 7. Returns false when the point lies outside the tiles. BreakHeights writes through this
        /// overload, which applies neither _limitHeight nor _minHeight.
        /// </summary>
        public bool SetPoint(Vector2 point, float value_of_digg)
        {
            int meshcol = (int)point.x / (_verticesPerTileSide - 1);//respecto a la esquina superior izq
            int meshrow = (int)point.y / (_verticesPerTileSide - 1);//respecto a la esquina superior izq
            int col = (int)point.x % (_verticesPerTileSide - 1);//respecto a la esquina superior izq
            int row = (int)point.y % (_verticesPerTileSide - 1);//respecto a la esquina superior izq
            bool res = Mod_Vertex(col, row, meshcol, meshrow, value_of_digg);
            Check_Mesh_Dirty(col, row, meshcol, meshrow);
            return res;
        }

        /// <summary>
        /// Accepts the new height only when it is at least the limit-map value at that vertex, or
        /// at least _minHeight without a limit map; otherwise nothing changes and 0 is returned. On
        /// success it returns old minus new height, so digging a vertex from 5 to 3.5 returns 1.5
        /// and raising it returns a negative value. Here meshrow is the local row inside the tile
        /// and meshrow2 the tile row.
        /// </summary>
        public float SetPoint(int mesh_ID, int vertex, float value_of_digg, bool smooth = false)
        {
            float oldHeight = 0;
            int col2;
            int meshrow = vertex / _verticesPerTileSide;
            col2 = vertex % _verticesPerTileSide;
            // tile * _verticesPerTileSide + local - tile equals tile * (_verticesPerTileSide - 1)
            // + local, the shared-edge global index used throughout.
            if (_limitHeight != null && value_of_digg >= _limitHeight[(mesh_ID % _numOfTiles) * _verticesPerTileSide + col2 - (mesh_ID % _numOfTiles), (mesh_ID / _numOfTiles) * _verticesPerTileSide + meshrow - (mesh_ID / _numOfTiles)] ||
                (_limitHeight == null && value_of_digg >= _minHeight))
            {
                
                int meshcol;
                int meshrow2 = mesh_ID / _numOfTiles;
                meshcol = mesh_ID % _numOfTiles;
                oldHeight = _vertexArray[meshcol * _verticesPerTileSide + col2 - meshcol, meshrow2 * _verticesPerTileSide + meshrow - meshrow2] - value_of_digg;
                SetVertexModified(ref _vertexModified, meshcol * _verticesPerTileSide + col2 - meshcol, meshrow2 * _verticesPerTileSide + meshrow - meshrow2, _paintRadius, true);
                Vector3 deltaPos = transform.position;
                deltaPos.Set(deltaPos.x + meshcol * _tileSideSize, deltaPos.y, deltaPos.z);
                AddOrRemoveInPoint(col2, meshrow, meshcol, meshrow2, value_of_digg, smooth);
                Check_Mesh_Dirty(col2, meshrow, meshcol, meshrow2);
            }
            return oldHeight;
        }

        /// <summary>
        /// Keeps a five-vertex margin on every side: with a side of 80, only indices 5 to 74 pass.
        /// This margin keeps the neighbour reads in BreakHeights inside the array.
        /// </summary>
        public bool PointValid(Vector2 currentPoint, Vector2 nPoint)
        {
            return  nPoint.x >= 5 &
                    nPoint.y >= 5 &
                    nPoint.x < this._verticesPerMeshZoneSide - 5 &
                    nPoint.y < this._verticesPerMeshZoneSide - 5;
        }

        /// <summary>
        /// Does nothing unless m_paint is set. Otherwise it walks the square from x - Radius to x +
        /// Radius - 1, clamped to the grid, and changes only cells strictly inside the circle: for
        /// Radius 5 an offset of (3, 4) has squared distance 25, not below 25, so it is skipped.
        /// Setting raises actualValue by the frame time up to 1, or straight to 1 with autoPaint;
        /// clearing sets 0. prevValue keeps the value from before this call.
        /// </summary>
        public void SetVertexModified(ref VextexModification[,] VertexModified, int x, int y, int Radius, bool value, bool autoPaint = false)
        {
            limit = _verticesPerMeshZoneSide;
            if (m_paint)
            {
                int StartX = x - Radius; //start X
                int StartY;
                int EndX = x + Radius;//End X
                StartY = y - Radius; //Start Y
                int EndY = y + Radius; //End Y
                if (StartX < 0) StartX = 0; //Limit Min
                if (StartY < 0) StartY = 0; //Limit Min
                if (EndX > limit) EndX = limit; //Limit Max
                if (EndY > limit) EndY = limit; //Limit Max
                Radius2 = Radius * Radius;
                Dist = 0;
                for (int xx = StartX; xx < EndX; xx++)
                    for (int yy = StartY; yy < EndY; yy++)
                    {
                        int xDist = Mathf.Abs(x - xx);
                        int yDist = Mathf.Abs(y - yy);
                        Dist = xDist * xDist + yDist * yDist;
                        //2th Limit to Circle
                        if (Dist < Radius2)
                        {
                            if (value)
                            {
                                if (autoPaint)
                                {
                                    alpha = 1;
                                }
                                else
                                {
                                    alpha = VertexModified[xx, yy].actualValue + Time.deltaTime;
                                    if (alpha > 1) alpha = 1;
                                }
                            }
                            else
                            {
                                alpha = 0;
                            }
                            VertexModified[xx, yy].prevValue = VertexModified[xx, yy].actualValue;
                            VertexModified[xx, yy].actualValue = alpha;
                        }
                    }
            }
        }

        /// <summary>
        /// Synchronous rebuild: calls mUpdate on each dirty tile for as long as it still reports
        /// dirty, then runs one crumbling pass. Unlike the coroutine, it records no tiles for
        /// reporting and sums no sand counters.
        /// </summary>
        public void UpdateTerrain()
        {
            for (int i = 0; i < _numOfTiles * _numOfTiles; i++)
            {
                if(_arrayMesh[i].dirty)
                {
                    while(_arrayMesh[i].dirty)
                        _arrayMesh[i].mUpdate(ref _vertexArray, ref _vertexModified);
                }
            }
            SmoothTerrain();
        }

        /// <summary>
        /// Sends one tile index together with this zone's Id; the reporting coroutine calls it for
        /// each rebuilt tile.
        /// </summary>
        public void NotifyTileUpdated(int tileindex)
        {
            _miningOperationsService.NetNotifyMeshTileModified(this.Id, tileindex);
        }


        /// <summary>
        /// Converts each tile-local vertex of tile meshID to its shared-edge global point and
        /// queues it for the next pass. Because _auxCrumbleFactor is a single field, the last call
        /// before a pass sets the factor for every queued aux point.
        /// </summary>
        public void SetAuxValuesForSmooth(int meshID,int[] vertexes, float auxCrumbleFactor)
        {
            foreach (int vertex in vertexes)
            {
                int col2;
                int meshrow = vertex / _verticesPerTileSide;
                col2 = vertex % _verticesPerTileSide;
                int meshcol;
                int meshrow2 = meshID / _numOfTiles;
                meshcol = meshID % _numOfTiles;
                Vector2 point = new Vector2(meshcol * _verticesPerTileSide + col2 - meshcol, meshrow2 * _verticesPerTileSide + meshrow - meshrow2);
                if (!_auxSmoothPoints.Contains(point))
                {
                    _auxSmoothPoints.Add(point);
                }
            }
            _auxCrumbleFactor = auxCrumbleFactor;
        }

        /// <summary>
        /// Drops pending tile reports before the reporting loop starts.
        /// </summary>
        public void NetUpdatingMeshes()
        {
            _tilesModified.Clear();
            StartCoroutine(NetUpdateMeshes());
        }

        /// <summary>
        /// Stops both coroutines first so neither touches the arrays after they are nulled.
        /// InitZone does not recreate _smoothPoints or _tilesModified, which this sets to null.
        /// </summary>
        public void Dispose()
        {
            StopAllCoroutines();
            _tilesModified.Clear();
            _tilesModified = null;
            _limitHeight = null;
            _vertexArray = null;
            _vertexModified = null;
            _smoothPoints.Clear();
            _smoothPoints = null;
            foreach (var item in ArrayMesh)
            {
                item.Dispose();
            }
            _arrayMesh = null;
            if (sandParticles != null)
            {
                for (int i = 0; i < particlesArray.Length; i++)
                {
                    GameObject.Destroy(particlesArray[i]);
                }
                particlesArray = null;
            }
        }

        #endregion

        #region Coroutines

        /// <summary>
        /// Runs for as long as the coroutine lives, once per meshRefreshRate. Each tick it sums the
        /// tile sand counters into totalSandManipulated, zeroing them first when reset is set. It
        /// gives each dirty tile one mUpdate and records it once for reporting, then runs one
        /// crumbling pass, so a collapse advances one neighbour ring per tick.
        /// </summary>
        private IEnumerator UpdateTerrain(float meshRefreshRate)
        {
            while (true)
            {
                totalSandManipulated = 0;
                for (int i = 0; i < _numOfTiles * _numOfTiles; i++)
                {
                    if (reset)
                    {
                        _arrayMesh[i].totalSandManipulated = 0;
                    }
                    //Suma todas las cantidades de arena manipuladas por cada meshController
                    totalSandManipulated += _arrayMesh[i].totalSandManipulated;
                    if (_arrayMesh[i].dirty)
                    {
                        _arrayMesh[i].mUpdate(ref _vertexArray, ref _vertexModified);
                        if(!_tilesModified.Contains(i))
                            _tilesModified.Add(i);
                    }
                }
                reset = false;
                SmoothTerrain();
                yield return new WaitForSeconds(meshRefreshRate);
            }
        }

        /// <summary>
        /// Every half second, sends each recorded tile through both service calls and empties the
        /// list. Both coroutines run on Unity's main thread, so the list is never read and written
        /// at the same time.
        /// </summary>
        private IEnumerator NetUpdateMeshes()
        {
            while(true)
            {
                for(int i = 0; i < _tilesModified.Count; i++)
                {
                    NotifyTileUpdated(_tilesModified[i]);
                    _miningOperationsService.NotifyTileModified(Id, _tilesModified[i]);
                }
                _tilesModified.Clear();
                yield return new WaitForSeconds(.5f);
            }
        }

        #endregion

        #region Privates Methods
        /// <summary>
        /// Checks the distance of one point to its neightbors
        /// </summary>
        /// <param name="point">Point of the mesh to work with</param>
        /// <param name="crumbleFactor">Distance of height between point and its neightbors to make point fall</param>
        private int BreakHeights(Vector2 point, float crumbleFactor, out Vector2[] pointsAffected)
        {
            Vector2 nPoint = point;
            int numOfPoints = 0;
            int pointsDone = 0;
            pointsAffected = new Vector2[9];
            float height1 = _vertexArray[(int)point.x, (int)point.y];
            float height2 = 0;
            float difference;
            // Starting at 0.05 makes each collapse take that much more from the centre than the
            // neighbours gain. With centre 2, one neighbour at 0 and factor 0.7, the neighbour
            // becomes 0.25 and the centre 2 - (0.05 + 0.25) = 1.7.
            float auxForLoss = .05f;
            int tileID = GetPointMeshID(point);
            for (int i = -1; i < 2; i++)
            {
                for (int j = -1; j < 2; j++)
                {
                    nPoint.Set(point.x + i, point.y + j);
                    int nTileID = GetPointMeshID(nPoint);
                    if (PointValid(point, nPoint))
                    {
                            height2 = _vertexArray[(int)nPoint.x, (int)nPoint.y];//Altura de un punto vecino

                            if (i != 0 || j != 0)
                            {
                                difference = Mathf.Abs(height2 - height1);//Diferencia entre los ptos vecinos//1
                                //Hay cambios significativos en el terreno
                                if (difference > crumbleFactor)
                                {
                                    if (height2 < height1)
                                    {
                                        Vector3 posInWorld = InternalPos2WorldPos(nPoint);
                                        posInWorld.Set(posInWorld.x, posInWorld.y + _vertexArray[(int)nPoint.x, (int)nPoint.y], posInWorld.z);
                                        bool isAnObstacle = false;
                                        if (_beCarefulWithObstacles)
                                        {
                                            // The ray starts at the neighbour's surface and goes
                                            // up to 1000 units, hitting only _obstacleLayer.
                                            isAnObstacle = Physics.Raycast(posInWorld, Vector3.up, out _hit, 1000, 1 << LayerMask.NameToLayer(_obstacleLayer));
                                        }
                                        if (!isAnObstacle)
                                        {
                                            // When SetPoint reports the neighbour outside the
                                            // tiles, it is neither raised nor recorded.
                                            if (SetPoint(nPoint, height2 + difference / 8))
                                            {
                                                auxForLoss += difference / 8;
                                                pointsDone++;
                                                pointsAffected[numOfPoints] = nPoint;
                                                numOfPoints++;
                                                PlayParticles(posInWorld);
                                            }
                                        }
                                        else
                                        {
                                            pointsAffected[numOfPoints] = nPoint;
                                            numOfPoints++;
                                        }
                                    }
                                    else
                                    {
                                        // A higher neighbour is recorded so the next pass, with it
                                        // as the centre, can let it spill down onto this point.
                                        pointsAffected[numOfPoints] = nPoint;
                                        numOfPoints++;
                                    }
                                }
                            }
                    }
                }
            }
            if(pointsDone > 0)
            {
                SetPoint(point, height1 - auxForLoss);
                PlayParticles(InternalPos2WorldPos(nPoint));
            }
            return numOfPoints;
        }

        /// <summary>
        /// Zeroes every height, including indices past the last shared-edge vertex; paint is
        /// cleared only if m_paint is already set.
        /// </summary>
        private void InitMesh()
        {
            int limit = _verticesPerMeshZoneSide;

            for (int i = 0; i < limit; i++)
                for (int j = 0; j < limit; j++)
                {
                    _vertexArray[i, j] = 0.0f;
                    SetVertexModified(ref _vertexModified, i, j, _paintRadius, false);
                }
        }

        /// <summary>
        /// Both textures are sampled over the whole array and scaled by _maxHeight: grey 0.5 with
        /// _maxHeight 100 gives a height or limit of 50. Without a height map, the zeros from
        /// InitMesh stay.
        /// </summary>
        private void LoadHeight()
        {
            if (_heightMap)
            {
                for (int i = 0; i < _verticesPerMeshZoneSide; i++)
                    for (int j = 0; j < _verticesPerMeshZoneSide; j++)
                    {
                        float newHeight = GetPixelProportional(i, j, _heightMap);

                        _vertexArray[i, j] = _maxHeight * newHeight;
                        SetVertexModified(ref _vertexModified, i, j, _paintRadius, true, true);
                    }
            }

            if (_limitHeightmap != null)
            {
                _limitHeight = new float[this._verticesPerMeshZoneSide, this._verticesPerMeshZoneSide];
                for (int i = 0; i < _verticesPerMeshZoneSide; i++)
                    for (int j = 0; j < _verticesPerMeshZoneSide; j++)
                    {
                        float newHeight = GetPixelProportional(i, j, _limitHeightmap);

                        _limitHeight[i, j] = _maxHeight * newHeight;
                    }
            }
        }

        /// <summary>
        /// Creates the tiles of the mesh
        /// </summary>
        private void CreateTilesMesh()
        {
            // Tile (i, j) gets id i * _numOfTiles + j, so i is the tile row and j the tile column.
            // It is offset i * (_tileSideSize - _squareSize) along world x and j times the same
            // along z, which is (_verticesPerTileSide - 1) vertex spacings, so its first vertex
            // row sits on the previous tile's last. Initialize gets the column and row offsets
            // into the shared array in the same shared-edge form.
            for (int i = 0; i < _numOfTiles; i++)
            {
                for (int j = 0; j < _numOfTiles; j++)
                {
                    auxNewMesh = !ObjectUtil.IsNull(_gameObjectCreationService) ?
                        _gameObjectCreationService.Create(_tilePrefab):
                        GameObject.Instantiate(_tilePrefab);

					auxNewMesh.transform.parent = this.transform;

                    // The local position is reset before the offset is added, so the offset is
                    // measured from the zone's own position.
                    auxNewMesh.transform.localPosition = Vector3.zero;

                    int newId = i * _numOfTiles + j;
                    auxNewMesh.transform.position = auxNewMesh.transform.position + new Vector3(i * _tileSideSize - i * _squareSize, 0, j * _tileSideSize - j * _squareSize);

                    auxMeshController = auxNewMesh.GetComponent<MeshController>();
                    auxMeshController.Num_X             = _verticesPerTileSide;
                    auxMeshController.Num_Y             = _verticesPerTileSide;
                    auxMeshController.Mesh_ID           = newId;
                    auxMeshController.Length_X          = _squareSize;
                    auxMeshController.Width_Y           = _squareSize;
                    auxMeshController.Tiles             = _numOfTiles;
                    auxMeshController.MaxVisualFrame    = _maxVisualFrame;
                    auxMeshController.MaxColFrame       = _maxColFrame;
                    auxMeshController.NormalsRecalculateTime = _normalsRecalculateTime;
                    auxMeshController.ColorModFactor    = _colorModFactor;
                    // Tiles start dirty so the first rebuild draws them.
                    auxMeshController.Set_Dirty(true);

                    auxNewMesh.name = "Mesh" + i + ":" + j;

                    auxMeshController.Initialize(ref _vertexArray, ref _vertexModified, j * _verticesPerTileSide - j, i * _verticesPerTileSide - i, this);
                    auxMeshController.GraphicMaterial = _graphicMaterial;
                    auxMeshController.PhysicMaterial = _physicMaterial;
                    _arrayMesh[newId] = auxMeshController;
                }
            }
        }

        /// <summary>
        /// Sets the mesh tiles neighbors to each tile
        /// </summary>
        private void AddTilesNeighbors()
        {
            // Gives each tile the tiles around it: three for a corner tile, five for an edge tile
            // and eight inside. Check_Mesh_Dirty and Update_Mesh find neighbours through indices,
            // not through these lists.
            for (int i = 0; i < _numOfTiles; i++)
            {
                for (int j = 0; j < _numOfTiles; j++)
                {
                    int ind = i * _numOfTiles + j;

                    auxMeshController = _arrayMesh[ind];

                    int _ni = i - 1;
                    if (i > 0)
                    {
                        auxMeshController.mNeighbors.Add(_arrayMesh[_ni * _numOfTiles + j]);
                        if (j > 0)
                            auxMeshController.mNeighbors.Add(_arrayMesh[_ni * _numOfTiles + j - 1]);
                        if (j < _numOfTiles - 1)
                            auxMeshController.mNeighbors.Add(_arrayMesh[_ni * _numOfTiles + j + 1]);
                    }
                    if (i < _numOfTiles - 1)
                    {
                        _ni = i + 1;
                        auxMeshController.mNeighbors.Add(_arrayMesh[_ni * _numOfTiles + j]);
                        if (j > 0)
                            auxMeshController.mNeighbors.Add(_arrayMesh[_ni * _numOfTiles + j - 1]);
                        if (j < _numOfTiles - 1)
                            auxMeshController.mNeighbors.Add(_arrayMesh[_ni * _numOfTiles + j + 1]);
                    }
                    if (j > 0)
                        auxMeshController.mNeighbors.Add(_arrayMesh[i * _numOfTiles + j - 1]);

                    if (j < _numOfTiles - 1)
                        auxMeshController.mNeighbors.Add(_arrayMesh[i * _numOfTiles + j + 1]);
                    _arrayMesh[ind] = auxMeshController;
                }
            }
        }

        /// <summary>
        /// Chooses which tiles to flag from where the vertex sits in its tile. A row band flags
        /// this tile and the one at meshrow - 1 or + 1, plus the diagonal and side tiles when col
        /// is also in a band. Otherwise a column band flags this tile and its left or right
        /// neighbour. Otherwise only this tile is flagged. With 20 per side (band 5), row 2, col 18
        /// flags this tile, the one at meshrow - 1 and the two at meshcol + 1.
        /// </summary>
        private void Check_Mesh_Dirty(int col, int row, int meshcol, int meshrow)
        {
            //Por debajo de tres valores comparte mas de una malla
            if (row < _squareDivNum)
            {
                Mod_Down_Edge(col, row, meshcol, meshrow);
                return;
            }
            if (row > _verticesPerTileSide - _squareDivNum)
            {
                Mod_Up_Edge(col, row, meshcol, meshrow);
                return;
            }
            if (col < _squareDivNum)
            {
                Mod_L_Edge(col, row, meshcol, meshrow);
                return;
            }
            if (col > _verticesPerTileSide - _squareDivNum)
            {
                Mod_R_Edge(col, row, meshcol, meshrow);
                return;
            }

            int ind = meshrow * _numOfTiles + meshcol;
            if (ind < _numOfTiles * _numOfTiles)
                _arrayMesh[ind].Set_Dirty(true);
        }

        private void Mod_Down_Edge(int col, int row, int meshcol, int meshrow)
        {
            Update_Mesh(col, row, meshcol, meshrow);
            Update_Mesh(col, row, meshcol, meshrow - 1);              //mallas para los laterales
            if (col < _squareDivNum)
            {
                Update_Mesh(col, row, meshcol - 1, meshrow - 1);      //esquinas
                Update_Mesh(col, row, meshcol - 1, meshrow);
            }
            if (col > _verticesPerTileSide - _squareDivNum)
            {
                Update_Mesh(col, row, meshcol + 1, meshrow - 1);      //esquinas
                Update_Mesh(col, row, meshcol + 1, meshrow);
            }
        }

        private void Mod_Up_Edge(int col, int row, int meshcol, int meshrow)
        {
            Update_Mesh(col, row, meshcol, meshrow);                    //mallas para los laterales
            Update_Mesh(col, row, meshcol, meshrow + 1);
            if (col < _squareDivNum)
            {
                Update_Mesh(col, row, meshcol - 1, meshrow + 1);        //esquinas
                Update_Mesh(col, row, meshcol - 1, meshrow);
            }
            if (col > _verticesPerTileSide - _squareDivNum)
            {
                Update_Mesh(col, row, meshcol + 1, meshrow + 1);        //esquinas
                Update_Mesh(col, row, meshcol + 1, meshrow);
            }
        }

        private void Mod_R_Edge(int col, int row, int meshcol, int meshrow)
        {
            Update_Mesh(col, row, meshcol, meshrow);
            Update_Mesh(col, row, meshcol + 1, meshrow);            //mallas para los laterales
        }

        private void Mod_L_Edge(int col, int row, int meshcol, int meshrow)
        {
            Update_Mesh(col, row, meshcol, meshrow);
            Update_Mesh(col, row, meshcol - 1, meshrow);        //mallas para los laterales
        }

        /// <summary>
        /// Writes the height and, when smooth is set, queues the shared-edge global point for the
        /// next crumbling pass.
        /// </summary>
        private void AddOrRemoveInPoint(int col, int row, int meshcol, int meshrow, float value_of_digg, bool smooth = false)
        {            
                Mod_Vertex(col, row, meshcol, meshrow, value_of_digg);
            if (smooth)
            {
                _smoothPoints.Add(new Vector2(meshcol * _verticesPerTileSide + col - meshcol, meshrow * _verticesPerTileSide + row - meshrow));
            }
        }

        /// <summary>
        /// Writes h_value at the shared-edge global index and marks paint around it. Out-of-range
        /// tile or local coordinates return false before any write, and any exception during the
        /// write also returns false.
        /// </summary>
        private bool Mod_Vertex(int col, int row, int meshcol, int meshrow, float h_value)
        {

            if (meshcol < 0 || meshrow < 0 || meshcol >= _numOfTiles || meshrow >= _numOfTiles)              //fuera de rango
            {
                return false;
            }
            if (col < 0 || row < 0 || col >= _verticesPerTileSide || row >= _verticesPerTileSide)            //fuera de rango
            {
                return false;
            }
            try
            {
                Vector3 deltaPos = transform.position + new Vector3(col * _tileSideSize, 0, row * _tileSideSize);
                _vertexArray[meshcol * _verticesPerTileSide + col - meshcol, meshrow * _verticesPerTileSide + row - meshrow] = h_value;
                SetVertexModified(ref _vertexModified, meshcol * _verticesPerTileSide + col - meshcol, meshrow * _verticesPerTileSide + row - meshrow, _paintRadius, true);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// The holder is always created under the zone; the pool of particlesAmount copies is
        /// filled only when a prefab is set, and PlayParticles and Dispose check the same prefab
        /// field.
        /// </summary>
        private void InstantiateParticles(ParticleSystem sandParticles)
        {
            GameObject holder = new GameObject("Particles");
            holder.transform.parent = transform;
            if (sandParticles != null)
            {
                particlesArray = new ParticleSystem[particlesAmount];
                for (int i = 0; i < particlesAmount; i++)
                {
                    particlesArray[i] = Instantiate(sandParticles, holder.transform);
                }
            }
        }

        /// <summary>
        /// Cycles through the pool: with 10 systems, slot 9 is followed by slot 0. A system that is
        /// still playing is moved but not restarted.
        /// </summary>
        private void PlayParticles(Vector3 pos)
        {
            if(sandParticles != null)
            {
                particlesArray[currentParticle].transform.position = pos;
                if (!particlesArray[currentParticle].isPlaying)
                    particlesArray[currentParticle].Play();
                currentParticle = currentParticle < particlesAmount - 1 ? currentParticle + 1 : 0;
            }
        }

        /// <summary>
        /// Works on the flattened index only, ignoring values below 0 or past the last tile.
        /// </summary>
        private void Update_Mesh(int col, int row, int meshcol, int meshrow)
        {
            int ind = meshrow * _numOfTiles + meshcol;
            if (ind < 0 || ind >= _numOfTiles * _numOfTiles)
                return;
            _arrayMesh[ind].Set_Dirty(true);
        }

        /// <summary>
        /// Recalculates the mesh tangents
        /// </summary>
        private void CalculateMeshTangents()
        {
            int[] triangles = _mesh.triangles;
            Vector3[] vertices = _mesh.vertices;
            Vector2[] uv = _mesh.uv;
            Vector3[] normals = _mesh.normals;

            int triangleCount = triangles.Length;
            int vertexCount = vertices.Length;

            Vector3[] tan1 = new Vector3[vertexCount];
            Vector3[] tan2 = new Vector3[vertexCount];

            Vector4[] tangents = new Vector4[vertexCount];

            for (long a = 0; a < triangleCount; a += 3)
            {
                long i1 = triangles[a + 0];
                long i2 = triangles[a + 1];
                long i3 = triangles[a + 2];

                Vector3 v1 = vertices[i1];
                Vector3 v2 = vertices[i2];
                Vector3 v3 = vertices[i3];

                Vector2 w1 = uv[i1];
                Vector2 w2 = uv[i2];
                Vector2 w3 = uv[i3];

                float x1 = v2.x - v1.x;
                float x2 = v3.x - v1.x;
                float y1 = v2.y - v1.y;
                float y2 = v3.y - v1.y;
                float z1 = v2.z - v1.z;
                float z2 = v3.z - v1.z;
                float s1 = w2.x - w1.x;
                float s2 = w3.x - w1.x;
                float t1 = w2.y - w1.y;
                float t2 = w3.y - w1.y;

                float r = 1.0f / (s1 * t2 - s2 * t1);

                Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
                Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);

                tan1[i1] += sdir;
                tan1[i2] += sdir;
                tan1[i3] += sdir;

                tan2[i1] += tdir;
                tan2[i2] += tdir;
                tan2[i3] += tdir;
            }

            for (long a = 0; a < vertexCount; ++a)
            {
                Vector3 n = normals[a];
                Vector3 t = tan1[a];

                Vector3.OrthoNormalize(ref n, ref t);

                tangents[a].x = t.x;
                tangents[a].y = t.y;
                tangents[a].z = t.z;

                tangents[a].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[a]) < 0.0f) ? -1.0f : 1.0f;
            }

            _mesh.tangents = tangents;
        }

        /// <summary>
        /// DEBUGGING METHOD FOR RAPID PREVIEW
        /// </summary>
        private void Make_Hill()
        {
            int middle = Mathf.FloorToInt(_verticesPerMeshZoneSide / 2);

            for (int i = middle; i < middle + 60; i++)
            {
                for (int j = middle; j < middle + 60; j++)
                {
                    _vertexArray[i, j] = 3;
                    SetVertexModified(ref _vertexModified, i, j, _paintRadius, true);
                }
            }
        }

        /// <summary>
        /// Seeds the frontier with every point whose indices both lie from 1 to side -
        /// _verticesPerTileSide - 1: for 4 tiles of 20, that is 1 to 59.
        /// </summary>
        private void SmoothInit()
        {
            for (int i = 1; i < _verticesPerMeshZoneSide - _verticesPerTileSide; i++)
            {
                for (int j = 1; j < _verticesPerMeshZoneSide - _verticesPerTileSide; j++)
                {
                    _smoothPoints.Add(new Vector2(i, j));
                }
            }
        }
        private int signo_area(Vector2 P0, Vector2 P1, Vector2 P2)
        {
            float determinante = 1 * P1.x * P2.y + 1 * P2.x * P0.y + 1 * P0.x * P1.y - 1 * P1.x * P0.y - 1 * P0.x * P2.y - 1 * P2.x * P1.y;

            if (determinante >= 0)
                return 1;
            else if (determinante < 0)
                return -1;
            return 0;
        }

        private bool PointInTriangle(Vector2 P, Vector2 P0, Vector2 P1, Vector2 P2)
        {
            int s1 = signo_area(P, P0, P1);
            int s2 = signo_area(P, P1, P2);
            int s3 = signo_area(P, P2, P0);

            if ((s1 >= 0 && s2 >= 0 && s3 >= 0) || ((s1 <= 0 && s2 <= 0 && s3 <= 0)))
                return true;
            else
                return false;
        }

        private bool PointInLine(Vector2 P, Vector2 P0, Vector2 P1)
        {
            float m = (P1.y - P0.y) / (P1.x - P0.x);
            float c = m * P0.x - P0.y;

            if ((m * P.x - P.y - c) == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Converts a local position vector3 to its corresponding logical position in our terrain matrix
        /// </summary>
        /// <returns>A Vector2 with the logic position of the point</returns>
        /// <param name="mesh_ID">Mesh Identifier</param>
        /// <param name="relativePoint">Point in world coordinates and refered to the start of the deformable mesh zone</param>
        private Vector2 LocalToLogicPosition(int mesh_ID, Vector3 relativePoint)
        {
            Vector2 point = new Vector2();
            int vert = Mathf.RoundToInt(relativePoint.x / _squareSize) * _verticesPerTileSide
                + Mathf.RoundToInt(relativePoint.z / _squareSize);
            int col2;
            int row = vert / _verticesPerTileSide;
            col2 = vert % _verticesPerTileSide;
            int meshcol;
            int meshrow = mesh_ID / _numOfTiles;
            meshcol = mesh_ID % _numOfTiles;
            point.Set(meshcol * _verticesPerTileSide + col2 - meshcol, meshrow * _verticesPerTileSide + row - meshrow);
            return point;
        }

        /// <summary>
        /// Transforms a logical point to World position
        /// </summary>
        /// <returns>The world space coordinates of the logical point</returns>
        /// <param name="tPoint2">Internal Point, logical points</param>
        private Vector3 InternalPos2WorldPos(Vector2 tPoint2)
        {
            // Swaps axes: the grid's second index runs along world x and its first along z, with y
            // left at 0 and the zone's position added; the zone's rotation and scale are not
            // applied. With _squareSize 1, point (10, 3) maps to the zone's position plus (3, 0,
            // 10).
            Vector3 posInWold = Vector3.zero;
            float x = tPoint2.y * _squareSize;
            float z = tPoint2.x * _squareSize;
            posInWold.Set(x, 0, z);
            posInWold += transform.position;
            return posInWold;
        }

        /// <summary>
        /// Gets the identifier of mesh that the point refers to
        /// </summary>
        /// <returns>An int containing the id of the tiled mesh the point refers to</returns>
        /// <param name="pPoint">Logical Point</param>
        private int GetPointMeshID(Vector2 pPoint)
        {
            // Divides both coordinates by _verticesPerTileSide and combines them as row *
            // _numOfTiles + column: with 20 per side and 4 tiles, point (25, 43) gives row 2,
            // column 1 and id 9.
            float h = pPoint.y / _verticesPerTileSide;
            float x = pPoint.x / _verticesPerTileSide;
            int newRow = Mathf.FloorToInt(h) * _numOfTiles;
            int newCol = Mathf.FloorToInt(x);
            return newRow + newCol;
        }

        /// <summary>
        /// Gets the relative pixel depending on the resolution of both textures (for example if the heightmap texture
        /// is a 1024x1024 texture, and we're moving trough a terrain of 400x400, it will read half the pixels to avoid the 
        /// limitations of a small terrain. Keeping the integrity of the heightmap)
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="tex">heightmap</param>
        /// <returns></returns>
        private float GetPixelProportional(int x, int y, Texture2D tex)
        {
            // Maps grid index 0 to pixel 0 and index side - 1 to pixel tex.width, rounding to the
            // nearest pixel. The width serves both axes, so a square texture is assumed. With a
            // 1024 texture and a side of 80, index 40 reads pixel 518, from 40 * 1024 / 79 =
            // 518.48.
            int trueSize = _verticesPerMeshZoneSide - 1; //the size we want to get same aspect ratio as heightamp
            int origTexSize = tex.width; // my tex is a square.
            float ratio = (float)origTexSize / (float)trueSize; //1024 is the texture resolution. If we wanted to read a smaller terrain of 500x500 it would read only half the pixels;
            float newX = ratio * x;
            float newY = ratio * y;
            return tex.GetPixel(Mathf.RoundToInt(newX), Mathf.RoundToInt(newY)).grayscale;
        }

        /// <summary>
        /// Casts a ray down from about 100 units above each grid node onto the "P_Ground" layer and
        /// stores the hit height relative to the zone's y. The store goes to [j, i] because i runs
        /// along world x here, matching InternalPos2WorldPos. Each touched tile is flagged dirty
        /// with visualFrame set to 1.
        /// </summary>
        private void Adaptate()
        {
            Vector3 start = Vector3.zero;
            for (int i = 0; i < _verticesPerMeshZoneSide; i++)
            {
                for (int j = 0; j < _verticesPerMeshZoneSide; j++)
                {
                    if (Physics.Raycast(new Vector3(i * _squareSize, -.01f, j * _squareSize) + transform.position + Vector3.up * 100, 
                        Vector3.down, out _hit, 1000, 1 << LayerMask.NameToLayer("P_Ground")))
                    {
                        // Draws a one-unit red line upward from the hit point in the Scene view.
                        Debug.DrawLine(_hit.point, _hit.point - Vector3.down, Color.red);
                        _vertexArray[j, i] = _hit.point.y-transform.position.y;
                        int meshID = GetPointMeshID(new Vector2(j, i));
                        _arrayMesh[meshID].visualFrame = 1;
                        _arrayMesh[meshID].dirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// m_adaptate and m_save act as one-shot inspector buttons: each runs its action once and
        /// clears itself in the same frame.
        /// </summary>
        private void Update()
        {
            if (m_adaptate)
            {
                Adaptate();
                m_adaptate = false;
            }
            if(m_save)
            {
                Save_Height();
                m_save = false;
            }
        }


        #endregion
        /// <summary>
        /// Scratch fields used instead of locals by the public AddOrRemoveInPoint and
        /// SetVertexModified; what they hold between calls has no meaning.
        /// </summary>
        int row;
        int col;
        int meshrow;
        int meshcol;
        int limit;
        int Radius2;
        float Dist;
        float alpha;
    }
}
