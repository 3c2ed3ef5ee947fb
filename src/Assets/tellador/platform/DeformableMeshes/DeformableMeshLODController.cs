/*
 * Builds a distance-based level of detail for a deformable mesh zone. Tiles farther than a
 * threshold from the camera have their high-resolution renderer hidden and their low-resolution
 * meshes merged into one mesh on this object, while nearer tiles show high resolution. Injection
 * adds the MeshFilter and MeshRenderer and fetches the camera, so InitLOD must be called
 * afterwards, once MeshZone is set. InitLOD sizes the threshold from the zone and starts a
 * coroutine that rebuilds the merged mesh whenever the camera has moved far enough.
 */
using TellaDor.Services;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Assets.tellador.platform.DeformableMeshes
{
    public partial class DeformableMeshLODController : MonoBehaviour
    {
        private Transform _camera;

        [SerializeField] private float _distance = 50f;

        [SerializeField] private float _refreshTime = 1f;

        [SerializeField] private float _garbageCollectorRefreshTime = 2f;

        [SerializeField] private float _refreshRange = 2f;

        private MeshFilter _filter;

        private List<Mesh> _activeList;

        private List<MeshFilter> _highResList = new List<MeshFilter>();
        private List<MeshFilter> _lowResList = new List<MeshFilter>();


        [Inject] private IAWSCameraService _cameraService;


        private bool _listPopulated = true;

        [SerializeField] private List<MeshFilter> _meshFilters;

        [Inject] private IMiningOperationsService _miningOperationsService;
        private DeformableMeshZone _deformableMeshZone;
        private MeshRenderer _lowMeshRenderer;
        private bool _initialized = false;
        private Vector3 _fakeNullValue;
        private Vector3 _previousPos;

        public List<MeshFilter> MeshFilters
        {
            get { return _meshFilters; }
        }

        public DeformableMeshZone MeshZone
        {
            get => _deformableMeshZone;
            set => _deformableMeshZone = value;
        }

        public void InitLOD()
        {
            _lowMeshRenderer.sharedMaterial = _deformableMeshZone.ArrayMesh[0].GraphicMaterial;
            // Replaces the 36 set at injection, and Remesh compares this horizontal threshold in
            // squared form.
            _distance = _deformableMeshZone.NumOfTiles * _deformableMeshZone.VerticesPerTileSide;
            InitializeMeshLists();
            StartCoroutine(Remesh());
        }

        [Inject]
        void InitializePostInject()
        {
            _camera = _cameraService.MainCamera;
            _activeList = new List<Mesh>();
            // Injection runs after the constructor, so these values replace the constructor
            // defaults, and InitLOD later replaces _distance again.
            _distance = 36f;
            _refreshTime = 1f;
            _refreshRange = 2f;
            _garbageCollectorRefreshTime = 2f;
            // This sentinel means no rebuild has happened yet, which forces the first Remesh pass.
            _fakeNullValue = Vector3.up * 1000f;
            _previousPos = _fakeNullValue;
            _listPopulated = true;
            _filter = gameObject.AddComponent<MeshFilter>();
            _lowMeshRenderer = gameObject.AddComponent<MeshRenderer>();
        }

        IEnumerator Remesh()
        {
            while (true)
            {
                float travelDistance = (_previousPos - _camera.position).magnitude;
                // Rebuilds only on the first pass or once the camera has moved more than
                // _refreshRange since the last rebuild, and the check runs every _refreshTime
                // seconds.
                if (_previousPos == _fakeNullValue || travelDistance > _refreshRange)
                {
                    _previousPos = _camera.position;
                    _activeList.Clear();
                    List<Matrix4x4> _activeListTransform = new List<Matrix4x4>();
                    float dist = 0f;          
                    for (int i = 0; i < _meshFilters.Count; i++)
                    {
                        // Distance uses only the X and Z of the tile's parent: with _distance 36,
                        // a tile 30 along X and 25 along Z gives 1525, which is above 1296, so it
                        // goes low resolution.
                        Vector3 pos = _meshFilters[i].transform.parent.position;
                        dist = (pos.x - _camera.position.x) * (pos.x - _camera.position.x) +
                               (pos.z - _camera.position.z) * (pos.z - _camera.position.z);

                        if (dist > _distance * _distance)
                        {
                            _activeList.Add(_meshFilters[i].sharedMesh);
                            // Puts each tile into this object's local space so the merged mesh
                            // lands where the tiles are.
                            _activeListTransform.Add(transform.worldToLocalMatrix *
                                                     _meshFilters[i].transform.localToWorldMatrix);
                            // Index i lines up with _highResList because both lists were filled in
                            // the same loop over ArrayMesh.
                            _highResList[i].GetComponent<Renderer>().enabled = false;
                        }
                        else
                        {
                            _highResList[i].GetComponent<Renderer>().enabled = true;
                        }
                    }


                    CombineInstance[] combine = new CombineInstance[_activeList.Count];

                    for (int i = 0; i < _activeList.Count; i++)
                    {
                        combine[i].mesh = _activeList[i];
                        combine[i].transform = _activeListTransform[i];
                    }

                    // The previous merged mesh is destroyed before it is replaced, so a rebuild
                    // does not leave the old one behind.
                    Destroy(_filter.mesh);
                    _filter.mesh = new Mesh();
                    // Passing true merges into a single submesh, which is drawn with the one
                    // shared material set in InitLOD.
                    _filter.mesh.CombineMeshes(combine, true);
                    _filter.GetComponent<Renderer>().receiveShadows = true;

                }

                yield return new WaitForSeconds(_refreshTime);
            }
        }

        public DeformableMeshLODController()
        {
            _distance = 50f;
            _refreshTime = 1f;
            _garbageCollectorRefreshTime = 2f;
            _refreshRange = 2f;
            _fakeNullValue = Vector3.up * 1000f;
            _highResList = new List<MeshFilter>();
            _lowResList = new List<MeshFilter>();
            _listPopulated = true;
        }

        void InitializeMeshLists()
        {
            for (int i = 0; i < _deformableMeshZone.ArrayMesh.Length; i++)
            {
                _highResList.Add(_deformableMeshZone.ArrayMesh[i].HighResMeshFilter);
                _lowResList.Add(_deformableMeshZone.ArrayMesh[i].LowResMeshFilter);
                // Low-resolution objects stay inactive, and their meshes are drawn only through
                // the merged mesh.
                _deformableMeshZone.ArrayMesh[i].LowResMeshFilter.gameObject.SetActive(false);
            }
            _meshFilters = _lowResList;
        }

        void OnDestroy()
        {
            // The coroutine is stopped first so Remesh cannot touch the lists after they are
            // nulled.
            StopAllCoroutines();
            _activeList.Clear();
            _highResList.Clear();
            _lowResList.Clear();

            _activeList = null;
            _highResList = null;
            _lowResList = null;
        }
    }
}
