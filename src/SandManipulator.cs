/*
 * Moves terrain vertices under a shovel-like trigger and turns the height it removes or adds into
 * cargo for the parent SandContainer. Trigger callbacks keep a per-mesh age counter that
 * FixedUpdate ages through PurgeMeshes, so a terrain tile counts as touched only while its trigger
 * keeps reporting. Each physics step, FixedUpdate picks a rate from the container state, calls
 * Manipulate to edit vertices inside the box collider against _floorRef, and feeds the signed
 * result to AddCargo. Manipulate and VertexAverageInManipulator also derive how full the shovel
 * is, read through ManipulatorFillRatio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using VehicleDynamics;
using Zenject;


public partial class SandManipulator : MonoBehaviour {

    [Tooltip("Afecta tanto a la altura que se añade o sustrae a los vertices como a la cantidad de arena que se recoje en cada iteración del manipulator.")]    public float m_SandModifier = 10.0f;
    [Tooltip("Especifico de los manipulatores de tipo DIGGER. Es el SandModifier que se aplica cuando el manipulador está empujando arena en vez de absorverla.")]    public float m_SandPushModifier = .001f;
    [Tooltip("Al tocar este valor se aumenta o disminiuye la cantidad de arena que el manipulator va a devolver al subir o bajar vértices. No afecta a la modificación de los vértices")]
    public float m_loadModifier = 100;

    [Tooltip("Si está desactivado el manipulador hará operaciones con la arena pero NO modificará la altura de los vértices.")]
    public bool manipulateMeshes = true;
    [Tooltip("Es un trigger que se setea en una capa determinada cuando el manipulador que lo tiene seteado está tocando la arena. Se utiliza para bloquear el desmoronamiento en la zona que cubre el trigger mientras está trabajando con la arena.")]
    public GameObject _holder;
    [Tooltip("La capa que detectan los vértices para bloquear el desmoronamiento")]
    public String _holderLayer;
    [Tooltip("Marca el límite de altura al que un manipulator puede mover los vértices. En los de tipo THROW marca una altura máxima y en los de DIGG una mínima.")]
    public Transform _floorRef;

    bool _inSand;
    string terrainTag = "TileMesh";
    /// <summary>
    /// Selects the work done in FixedUpdate and Manipulate: HOLD digs and adds cargo, THROW raises
    /// vertices and removes cargo, PUSH lowers vertices without cargo, and any other state only
    /// measures fill level for open pushers.
    /// </summary>
    public TContainerState _containerState = TContainerState.HOLD;
    bool isInDumperZone = false;

    [NonSerialized] public bool closedPusher = false;

    /// <summary>
    /// Terrain meshes currently touched, each with the number of PurgeMeshes calls since its
    /// trigger last reported; enter and stay reset it to 0.
    /// </summary>
    Dictionary<MeshController, int> _meshLifeCounter = new Dictionary<MeshController, int>();

    [NonSerialized] public bool hasPushedMeshes = false;

    [NonSerialized] public bool isPusher = false;

    private float AmmountPerSec;
    private float _shovelHeight = 0;
    private SandContainer _sandContainer;

    /// <summary>
    /// An entry is dropped once its age exceeds this, that is on the fourth PurgeMeshes call with
    /// no enter or stay report.
    /// </summary>
    private const int MESH_MAX_LIFE_IN_FRAMES = 3;

    private MeshRenderer _debugMeshR;

    /// <summary>
    /// Multiplies m_SandPushModifier to give the PUSH rate.
    /// </summary>
    [NonSerialized]
    public float SpeedBasedMod;

    /// <summary>
    /// Multiplies m_SandModifier to give the THROW rate when isPusher is set.
    /// </summary>
    [NonSerialized] public float pushManipulatorFillLevelModifier;
    private float manipulatorFillLevelRatio;

    [Inject] IVehicleService vehicleService;

    /// <summary>
    /// Scratch state shared by Manipulate and VertexAverageInManipulator; each call overwrites it,
    /// so values carry no meaning between calls.
    /// </summary>
    private float sandManipulated;
    private float accDigg;
    private float distance;
    private int lenght;
    private MeshFilter auxMeshFilter;
    private Mesh auxMesh;
    private float radius;
    private float d_x;
    private float d_y;
    private Vector3 position;
    private Vector3[] vertices;
    private Vector3 pos;
    private Vector3 m_tPos;
    private Vector3 m_tPos2;

    void Start() {
        _sandContainer = GetComponentInParent<SandContainer>();

        // Squared reach: squared distance from the pivot to the collider's bounds max corner,
        // times 1.5, so it can be compared with sqrMagnitude. Example: a corner 2 units away gives
        // 4 * 1.5 = 6.
        radius = (GetComponent<Collider>().bounds.max - transform.position).sqrMagnitude * 1.5f;
        // Half box extents along local x and z, passed to WorldOperators.Contains as the footprint
        // test.
        d_x = GetComponent<BoxCollider>().size.x / 2;
        d_y = GetComponent<BoxCollider>().size.z / 2;

        AmmountPerSec = m_SandModifier;
        vehicleService.OnCompletedSpawn += OnRespawn;
        _debugMeshR = GetComponent<MeshRenderer>();
        // Shovel height is the divisor of the fill ratio; it stays 0 without a top reference, and
        // for pushers it becomes the vertical gap between _floorRef and the shovel floor, which
        // needs IsPusher to run before Start.
        if (_sandContainer._shovelTopRerefence != null) {
            _shovelHeight = Vector3.Distance(_sandContainer._shovelTopRerefence.position, _sandContainer.ShovelFloor());
        }

        if (isPusher) {
            _shovelHeight = Mathf.Abs(_floorRef.position.y - _sandContainer.ShovelFloor().y);
        }
    }
    
    /// <summary>
    /// After a respawn, forget touched meshes and the dumper flag and put the holder back on its
    /// holder layer.
    /// </summary>
    void OnRespawn() {
        isInDumperZone = false;
        _meshLifeCounter.Clear();
        if (_holder != null) {
            _holder.layer = LayerMask.NameToLayer(_holderLayer);
        }
    }

    void FixedUpdate() {
        // A sleeping container skips both editing and aging, so touched meshes are kept until it
        // wakes.
        if (_sandContainer.isSleeping) {
            return;
        }
        
        hasPushedMeshes = false;
        // Manipulate returns a positive amount when digging and a negative one when throwing; zero
        // is not forwarded.
        if (_containerState == TContainerState.HOLD || _containerState == TContainerState.THROW) {
            
            if (_containerState == TContainerState.THROW) {
                if (isPusher) {
                    AmmountPerSec = m_SandModifier * pushManipulatorFillLevelModifier;
                } else {
                    AmmountPerSec = m_SandModifier;
                }
            }
            if (_containerState == TContainerState.HOLD) {
                AmmountPerSec = m_SandModifier;
            } 
            var amount = Manipulate();
            if (amount != 0) {
                _sandContainer.AddCargo(amount);
            }
        } else if (_containerState == TContainerState.PUSH) {
            // PUSH lowers vertices at a speed-scaled rate and its result is discarded, so pushing
            // never changes cargo.
            AmmountPerSec = m_SandPushModifier * SpeedBasedMod;
            Manipulate();
        } else if (isPusher && !closedPusher) {
            var level = VertexAverageInManipulator();
            manipulatorFillLevelRatio =  level / _shovelHeight > 0 ? level / _shovelHeight : 0;
        } else {
            manipulatorFillLevelRatio = 0;
        }

        // Aging runs after manipulation, so a mesh that stops reporting is still edited for a few
        // more steps.
        PurgeMeshes();
    }

    void OnDestroy() {
        vehicleService.OnCompletedSpawn -= OnRespawn;
    }

    #region MeshHandling
    /// <summary>
    /// Dumper zones are flagged so Manipulate stops editing terrain there. Only terrain-tagged
    /// colliders with a MeshController are tracked; a new one starts at age 0 and sets IsInSand.
    /// </summary>
    void OnTriggerEnter(Collider col) {

        var uZ = col.GetComponent<UnloadZoneContainer>();
        if (ObjectUtil.IsNotNull(uZ)) {
            if (uZ._unloadZone == UnloadZone.RockDumper ||
                uZ._unloadZone == UnloadZone.SandDumper) {
                isInDumperZone = true;
            }
        }

        if (!col.tag.Equals(terrainTag)) {
            return;
        }

        MeshController mesh = col.GetComponent<MeshController>();
        if (mesh == null) {
            return;
        }

        if (!_meshLifeCounter.ContainsKey(mesh)) {
            _meshLifeCounter[mesh] = 0;
            IsInSand = true;
        } else {
            OnTriggerStay(col);
        }
    }

    /// <summary>
    /// Stay and Enter hand off to each other: Stay registers an unseen mesh through Enter, and
    /// Enter refreshes a known one through Stay, so either callback alone keeps the table current.
    /// </summary>
    void OnTriggerStay(Collider col) {

        if (col.tag.Equals(terrainTag)) {

            MeshController mesh = col.GetComponent<MeshController>();

            if (mesh == null) {
                return;
            }

            if (_meshLifeCounter.ContainsKey(mesh)) {
                _meshLifeCounter[mesh] = 0;
            } else {
                OnTriggerEnter(col);
            }
        }
    }

    /// <summary>
    /// The mesh is removed without a tag check; IsInSand is recomputed only at the next
    /// PurgeMeshes.
    /// </summary>
    void OnTriggerExit(Collider col) {
        var uZ = col.GetComponent<UnloadZoneContainer>();
        if (ObjectUtil.IsNotNull(uZ)) {
            if (uZ._unloadZone == UnloadZone.RockDumper ||
                uZ._unloadZone == UnloadZone.SandDumper) {
                isInDumperZone = false;
            }
        }

        MeshController mesh = col.GetComponent<MeshController>();
        if (mesh == null) {
            return;
        }

        _meshLifeCounter.Remove(mesh);
    }

    /// <summary>
    /// Keys are copied with ToList and ToArray because the dictionary cannot change while being
    /// enumerated.
    /// </summary>
    void PurgeMeshes() {
        foreach (var mesh in _meshLifeCounter.Keys.ToList()) {
            _meshLifeCounter[mesh] ++;
        }
        foreach (var pair in _meshLifeCounter.Where(pair => pair.Value > MESH_MAX_LIFE_IN_FRAMES).ToArray()) {
            _meshLifeCounter.Remove(pair.Key);
        }
        IsInSand = _meshLifeCounter.Count > 0;
    }
    #endregion

    /// <summary>
    /// Averages sand height above the shovel floor over vertices in the footprint without editing
    /// them. Every counted vertex adds to the divisor but only those above the floor add height:
    /// vertices 0.4 above and 0.1 below give 0.4 / 2 = 0.2. With no mesh, in a dumper zone or with
    /// manipulateMeshes off it divides 0 by 0.
    /// </summary>
    public float VertexAverageInManipulator() {
        
        position = transform.position;
        float accDigg = 0;
        int vectsAffected = 0;

        if (_meshLifeCounter.Count > 0 && !isInDumperZone && manipulateMeshes) {
            foreach (var mesh in _meshLifeCounter.Keys) {
                auxMeshFilter = mesh.getHighResMeshFilter();
                auxMesh = auxMeshFilter.mesh;

                vertices = auxMesh.vertices;
                lenght = vertices.Length;
                pos = auxMeshFilter.transform.position;

                // Vertices are tile-local; only the tile position is added to get world space.
                for (int i = 0; i < lenght; i++) {
                    m_tPos = vertices[i] + pos;
                    // A vertex above the manipulator is tested at the manipulator's height, so a
                    // heap rising over the box still counts as inside.
                    if (m_tPos.y > position.y) {
                        m_tPos2.Set(m_tPos.x, position.y, m_tPos.z);
                    }

                    else {
                        m_tPos2 = m_tPos;
                    }


                    if ((m_tPos - position).sqrMagnitude < radius && WorldOperators.Contains(m_tPos2, out distance, transform, d_x, d_y)) {
                        vectsAffected++;

                        if (m_tPos.y > _sandContainer.ShovelFloor().y) {
                            accDigg += m_tPos.y - _sandContainer.ShovelFloor().y;
                        }
                    }
                }

            } 
        } 
        return accDigg / vectsAffected;
    }


    /// <summary>
    /// Edits vertices for one step and returns the negated sum of vertex changes times
    /// m_loadModifier. Example in HOLD with rate 10 and a vertex 3 above _floorRef: change -10 is
    /// clamped to -3, accDigg gets -300, and 300 is returned before fill scaling.
    /// </summary>
    float Manipulate() {

        sandManipulated = 0;
        accDigg = 0;
        // Reset so the ratio and push flag reflect only this call.
        manipulatorFillLevelRatio = 0;
        hasPushedMeshes = false;

        position = transform.position;
        
        float change = 0;
        int vectsAffected = 0;
        float accFillLevel = 0;
        
        if (_meshLifeCounter.Count > 0 && !isInDumperZone && manipulateMeshes) {
            foreach (var mesh in _meshLifeCounter.Keys) {
                auxMeshFilter = mesh.getHighResMeshFilter();
                auxMesh = auxMeshFilter.mesh;

                vertices = auxMesh.vertices;
                lenght = vertices.Length;
                pos = auxMeshFilter.transform.position;

                for (int i = 0; i < lenght; i++) {
                    m_tPos = vertices[i] + pos;
                    if (m_tPos.y > position.y) {
                        m_tPos2.Set(m_tPos.x, position.y, m_tPos.z);
                    }

                    else {
                        m_tPos2 = m_tPos;
                    }


                    if ((m_tPos - position).sqrMagnitude < radius && WorldOperators.Contains(m_tPos2, out distance, transform, d_x, d_y)) {
                        vectsAffected ++;
                        m_tPos2.Set(m_tPos2.x, m_tPos2.y - distance, m_tPos2.z);
                        // THROW raises a vertex by the rate but not past _floorRef, which acts as
                        // a ceiling; fill level sums height above the shovel floor.
                        if (_containerState == TContainerState.THROW) {
                            change = AmmountPerSec;

                            if (m_tPos.y + change > _floorRef.position.y) {
                                change = _floorRef.position.y - m_tPos.y;
                            }

                            if (m_tPos.y > _sandContainer.ShovelFloor().y) {
                                accFillLevel += m_tPos.y - _sandContainer.ShovelFloor().y;
                            }
                        } 
                        // HOLD and PUSH lower a vertex only while in sand, not below _floorRef and
                        // never upward; fill level sums the depth removed. Outside sand, change
                        // keeps the previous vertex's value.
                        if (_containerState == TContainerState.HOLD || _containerState == TContainerState.PUSH) {
                            if (IsInSand) {
                                change = -AmmountPerSec;

                                if (m_tPos.y + change < _floorRef.position.y) {
                                    change = _floorRef.position.y - m_tPos.y;
                                }
                           
                                if (change > 0) {
                                    change = 0;
                                }

                                accFillLevel += -change;
                            }
                        }
                        // Only vertices on the editable side of _floorRef are changed and counted:
                        // at or below it for THROW, above it for HOLD and PUSH.
                        bool remove = (GetContainerState() == TContainerState.THROW && m_tPos.y <= _floorRef.position.y) || ((_containerState == TContainerState.HOLD || _containerState == TContainerState.PUSH) && m_tPos.y > _floorRef.position.y);

                        if (remove) {
                            // Changes of 0.005 or less still count as cargo but are not written to
                            // the mesh.
                            if (Mathf.Abs(change) > 0.005f) {
                                mesh.SetPointInMesh(vertices[i], vertices[i].y + change, true);
                            }

                         sandManipulated = change;
                         accDigg += sandManipulated * m_loadModifier;
                        }
                    }
                }
            }

            // Mean fill per affected vertex over shovel height: 6 over 4 vertices with height 1.5
            // gives 1.0. Without a top reference the ratio stays 0 and HOLD cargo is not scaled.
            if (_sandContainer._shovelTopRerefence != null) {
                manipulatorFillLevelRatio = (accFillLevel / vectsAffected) / _shovelHeight > 0 ? (accFillLevel / vectsAffected) / _shovelHeight : 0;

                if (!Mathf.Approximately(manipulatorFillLevelRatio, 0) && _containerState == TContainerState.PUSH) {
                    hasPushedMeshes = true;
                }

                if (_containerState == TContainerState.HOLD) {
                    accDigg *= manipulatorFillLevelRatio;
                }
            }
        } else if (_containerState == TContainerState.THROW) {
            sandManipulated = AmmountPerSec;
            accDigg += sandManipulated * m_loadModifier * 20;
        }
        return -accDigg;
    }

    public void SetContainerState(TContainerState state) {
        _containerState = state;
    }

    public TContainerState GetContainerState() {
        return _containerState;
    }

    /// <summary>
    /// Set by trigger enter and PurgeMeshes; moves _holder to _holderLayer in sand and back to this
    /// object's layer otherwise.
    /// </summary>
    public bool IsInSand {
        get {
            return _inSand;
        }
        set {
            _inSand = value;
            if (_holder != null) {
                if (_inSand) {
                    _holder.layer = LayerMask.NameToLayer(_holderLayer);
                }
                else {
                    _holder.layer = gameObject.layer;
                }
            }

        }
    }

    public float ManipulatorFillRatio {
        get {
            return manipulatorFillLevelRatio;
        }
    }

    public void IsPusher() {
        isPusher = true;
    }
}
