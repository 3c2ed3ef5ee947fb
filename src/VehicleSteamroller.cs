/*
 * Flattens terrain under a vehicle while its wheels press hard on the ground. Start attaches the
 * pivot under the vehicle base, trigger callbacks keep touched terrain meshes with an age counter,
 * and each frame Update crumbles vertices inside the box and above _floorRef, then ages the
 * meshes. A mesh whose trigger stops reporting is dropped once its age passes
 * MESH_MAX_LIFE_IN_FRAMES.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public partial class VehicleSteamroller : MonoBehaviour {

    [Inject] protected IVehicleService vehicleService;

    [SerializeField] private float steamrollFactor;

	Dictionary<MeshController, int> _meshLifeCounter = new Dictionary<MeshController, int>();

	const int MESH_MAX_LIFE_IN_FRAMES = 3;

    [SerializeField] Transform _floorRef;
    
    [SerializeField] Transform pivot;
    
    MeshController mesh;

    string terrainTag = "TileMesh";

    private float radius;
    private float d_x;
    private float d_y;
    private float distance;
    private MeshFilter auxMeshFilter;
    private Mesh auxMesh;
    private int lenght;
    private Vector3 position;
    private Vector3[] vertices;
    private Vector3 pos;
    private Vector3 m_tPos;
    private Vector3 m_tPos2;
    private List<Vector3> vertexesToCrumble = new List<Vector3>();

    private void Start() {
        // Squared reach (max corner distance squared times 1.5) and half box size along x and z
        // define the vertex test in Crumble.
        radius = (GetComponent<Collider>().bounds.max - transform.position).sqrMagnitude * 1.5f;
		d_x = GetComponent<BoxCollider>().size.x / 2;
		d_y = GetComponent<BoxCollider>().size.z / 2;

        vehicleService.OnCompletedSpawn += OnRespawn;

        var _vehicleTransform = vehicleService.MainVehicle.Dynamics.VehicleBase.cachedTransform;

        // Without a pivot, the roller itself is reparented under the vehicle base.
        if (pivot == null) {
            pivot = transform;
        }
        
		TransformUtils.AddChildAndResetItsLocalPositionAndRotation(_vehicleTransform, pivot);
    }

    void Update() {
        if (AreWheelsMoving()) {
            Crumble();
        }
        PurgeMeshes();
    }

    /// <summary>
    /// Unlike OnTriggerStay, entering does not check the terrain tag, so any collider with a
    /// MeshController is tracked.
    /// </summary>
    void OnTriggerEnter(Collider col) {

        mesh = col.GetComponent<MeshController>();

        if (mesh == null) {
            return;
        }

        if (!_meshLifeCounter.ContainsKey(mesh)) {
            _meshLifeCounter[mesh] = 0;
        } else {
            OnTriggerStay(col);
        }
    }

    void OnTriggerStay(Collider col) {

        if (col.tag.Equals(terrainTag)) {

            mesh = col.GetComponent<MeshController>();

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

    void OnTriggerExit(Collider col) {
        mesh = col.GetComponent<MeshController>();

        if (mesh == null) {
            return;
        }

        _meshLifeCounter.Remove(mesh);
    }

    protected void OnRespawn() {
        _meshLifeCounter.Clear();
        
    }

    #region Wheel Steamroller

	/// <summary>
	/// For each tile, collects local vertices inside the footprint whose tested height is above
	/// _floorRef, hands them to CrumbleMesh with steamrollFactor, and clears the list before the
	/// next tile.
	/// </summary>
	protected void Crumble() {

		position = transform.position;

		if (_meshLifeCounter.Count > 0) {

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
                        if (m_tPos2.y > _floorRef.position.y) {
                            vertexesToCrumble.Add(vertices[i]);
                        }
                    }
				}


				mesh.CrumbleMesh(vertexesToCrumble, steamrollFactor);
				vertexesToCrumble.Clear();
			}
		}
    }

    /// <summary>
    /// True when the mean vertical tire force exceeds 2000 in magnitude. Example: forces 3000,
    /// 2500, 2000 and 1000 average 2125, so crumbling runs.
    /// </summary>
    private bool AreWheelsMoving() {

        float value = 0;

        foreach (var state in vehicleService.MainVehicle.Dynamics.Wheels.WheelStates()) {
            value += state.tireForce.y;
        }

        return Math.Abs(value / vehicleService.MainVehicle.Dynamics.Wheels.WheelStates().Length) > 2000;
    }
    #endregion

    #region Util
    /// <summary>
    /// Ages meshes once per frame rather than per physics step, and removes those past the limit.
    /// </summary>
    protected void PurgeMeshes() {
		foreach (var mesh in _meshLifeCounter.Keys.ToList()) {
			_meshLifeCounter[mesh] ++;
		}

		foreach (var pair in _meshLifeCounter.Where(pair => pair.Value > MESH_MAX_LIFE_IN_FRAMES).ToArray()) {
			_meshLifeCounter.Remove(pair.Key);
		}
	}

    #endregion
}
