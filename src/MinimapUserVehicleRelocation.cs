/*
 * Lets the user move their vehicle by Ctrl+left-clicking the minimap. Initialize must run first:
 * it stores the services, reads the screen offset and the minimap camera, prepares a reusable
 * popup, and enables input once the traffic system's manager is available, either at once or on
 * its ready event. A click inside the camera's pixel rect is raycast into the scene; the hit point
 * becomes the spawn position, and the nearest non-pedestrian lane point, together with the point
 * after it, gives the heading. A confirmation popup is then shown, and ACCEPT asks the spawner
 * service to spawn there.
 */
using System;
using Rewired;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public partial class MinimapUserVehicleRelocation : MonoBehaviour
{
    private float _maxDistance = Mathf.Infinity;
    public LayerMask layerMask;
    
    private IMiniMapService _minimapService;

    private ITrafficService _trafficService;
    private IVehicleSpawnerService _vehicleSpawnerService;
    private IGUIService _guiService;
    private bool isScriptReady = false;
    private Camera _camera;
    private TSMainManager _iTSManager;
    private PopUpData _pdata;
    private Vector3 _offsetScreen;
    private Vector3 _mousePosition;
    private Vector3 _nearestPoint;
    private Vector3 _succesivePoint;
    private Vector3 _posRespawn;
    private Quaternion _rotRespwn;

    public void Initialize(IMiniMapService minimapService, ITrafficService trafficService, IVehicleSpawnerService vehicleSpawnerService, IGUIService guiService)
    {
        _minimapService = minimapService;
        _trafficService = trafficService;
        _vehicleSpawnerService = vehicleSpawnerService;
        _guiService = guiService;
        GetOffsetScreen(guiService);
        InitializeCamera();
        InitPopupMessage();

        if (_trafficService.IsServiceReady)
        {
            InitializeITs();
        }
        else
        {
            _trafficService.OnServiceReady += OnTrafficServiceReady;
        }
    }
    
    void GetOffsetScreen(IGUIService guiService)
    {
        // Uses the x local position of the second monitor entry, so GetMonitors needs at least two
        // entries; the offset is horizontal only.
        _offsetScreen = guiService.GetMonitors[1].m_localPosition.x * Vector3.right;
    }

    private void InitializeITs()
    {
        _iTSManager = _trafficService.TsMainManager;
        isScriptReady = true;
    }

    private void InitializeCamera()
    {
        _camera = _minimapService.MiniMap.MinimapCamera;
    }

    void OnTrafficServiceReady(IService service)
    {
        _trafficService.OnServiceReady -= OnTrafficServiceReady;
        InitializeITs();
    }

    private void Update()
    {
        if (isScriptReady == false) return;
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetMouseButtonDown(0))
        {
            // The offset is subtracted before the pixel rect test, so the click is measured
            // against the minimap camera after that horizontal shift.
            _mousePosition = Input.mousePosition-_offsetScreen;
            if (_camera.pixelRect.Contains(_mousePosition))
            {
                TryToRelocateUserVehicle(_mousePosition);
            }
        }
    }

    private void TryToRelocateUserVehicle(Vector3 mousePosition)
    {
        RaycastHit hit;
        Ray ray = _camera.ScreenPointToRay(mousePosition);
        if (Physics.Raycast(ray, out hit, _maxDistance, layerMask))
        {
            string info = string.Empty;
            FindNearestPoint(hit.point, ref info);
            // The heading points from the nearest lane point to its successor; e.g. nearest
            // (1,0,0) and successor (1,0,5) give direction (0,0,5) and a rotation facing +Z, while
            // the vehicle itself is still placed at hit.point.
            Vector3 direction = _succesivePoint - _nearestPoint;
            Quaternion rotation = Quaternion.LookRotation(direction.normalized);
            RequestRelocateVehicle(hit.point, rotation, "Locution_2057");
        }
    }

    /// <summary>
    /// Scans every lane except pedestrian ones and pairs each candidate point with the next one: a
    /// middle point with the following middle point (the last one with EndPoint), StartingPoint
    /// with the first middle point, and EndPoint with the first connector's first middle point when
    /// connectors exist. The winner lands in _nearestPoint and _succesivePoint; if no candidate is
    /// checked, those fields keep their previous values.
    /// </summary>
    private void FindNearestPoint(Vector3 ray, ref string info)
    {
        float distance = Mathf.Infinity;
        for (int i = 0; i < _iTSManager.lanes.Length; i++)
        {
            TSLaneInfo lane = _iTSManager.lanes[i];
            
            if (IsAPedestrianLane(lane)) continue;
            
            for (int j = 0; j < lane.middlePoints.Count; j++)
            {
                float d1 = Vector3.Distance(lane.middlePoints[j], ray);
                if (j < lane.middlePoints.Count - 1)
                {
                    CompareDistances(d1, ref distance, lane.middlePoints[j], lane.middlePoints[j + 1]);
                }
                else
                {
                    CompareDistances(d1, ref distance, lane.middlePoints[j], lane.EndPoint);
                }
            }
            var d1forStart = Vector3.Distance(lane.StartingPoint, ray);
            CompareDistances(d1forStart, ref distance, lane.StartingPoint, lane.middlePoints[0]);
            var d1forEnd = Vector3.Distance(lane.EndPoint, ray);
            
            if (lane.connectors.Length!= 0)
            {
                CompareDistances(d1forEnd, ref distance, lane.EndPoint, lane.connectors[0].middlePoints[0]);
            }
        }
    }

    private bool IsAPedestrianLane(TSLaneInfo lane)
    {
        TSLaneInfo.VehicleType vehicleTypeMask = lane.vehicleType;
        // A lane counts as pedestrian when its vehicleType mask has the 128 bit set, whatever
        // other bits it has.
        int lanePedestrian = 128;
    
        return ( ((int)vehicleTypeMask & lanePedestrian) > 0);
    }

    private void CompareDistances(float d1, ref float d2, Vector3 p1, Vector3 p2)
    {
        // The strict less-than keeps the earlier candidate on ties; d2 is the running minimum,
        // passed by ref.
        if (d1 < d2)
        {
            _nearestPoint = p1;
            _succesivePoint = p2;
            d2 = d1;
        }
    }

    private void InitPopupMessage()
    {
        // One PopUpData instance is created here and reused; each request changes only its
        // message.
        _pdata = ScriptableObject.CreateInstance<PopUpData>();
        _pdata.title = "Locution_0045";
        _pdata.closeAt = 5;
        _pdata.hideScreenOnShow = false;
        _pdata.autoClose = true;
        _pdata.buttons = 3;
        _pdata.defaultButtonSignal = (BUTTONS.CANCEL).ToString();
    }

    public void RequestRelocateVehicle(Vector3 pos, Quaternion rot, string message)
    {
        // The pose is kept in fields until the popup closes, and a second request made before then
        // overwrites it.
        _posRespawn = pos;
        _rotRespwn = rot;
        _pdata.message = message;
        _guiService.ShowPopup(_pdata, "DefaultBlockPopupPrefab", CloseFunction);
    }
    
    private bool CloseFunction(string val)
    {
        // ACCEPT spawns the vehicle and falls through to return false; CANCEL returns true; any
        // other value also returns false.
        switch (val)
        {
            case "ACCEPT":
                _vehicleSpawnerService.NetRequestSpawnAt(_posRespawn, _rotRespwn);
                break;
            case "CANCEL":
                return true;
        }

        return false;
    }
}
