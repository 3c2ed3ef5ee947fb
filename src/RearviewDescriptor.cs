/*
 * Connects an injected RearviewCameras to one mirror of the vehicle. Init swaps the serialized
 * render texture for the vehicle's texture of the same name and picks the renderer whose material
 * name contains it. It then parents the camera here, copies the invert flags and renders into the
 * texture. Finally it registers with the rearview service, optionally adds a canvas, sets IsReady
 * and raises OnReady.
 */
using System;
using TellaDor.HUD;
using UnityEngine;
using Zenject;
using VehicleDynamics;
using TellaDor.Services;


public class RearviewDescriptor : MonoBehaviour
{
	[Inject]
	private IRearviewService _rearviewService;
	
	[Inject]
	private IVehicleService vehicleService;

	[InjectOptional]
	private ISceneReplayService replayService;

	[Inject]
	private RearviewCameras rearviewCamera;

	[Inject]
	private DiContainer container;

	private GameObject goCanvas;

	[SerializeField] string descriptionKey = string.Empty;
	[SerializeField] string idConfig = string.Empty;
	public string DescriptionKey { get { return descriptionKey; } }
	public string IdConfig { get { return idConfig; } }

	[SerializeField] int idOrder;
	public int IdOrder { get { return idOrder; } }

	[SerializeField] bool hasCanvas;
	[SerializeField] GameObject canvasPrefab;

	[SerializeField] bool isRightRearview;

	public bool InvertHAxis = false;
	public bool InvertVAxis = false;

	public RenderTexture targetRenderTexture;
	public Renderer rearviewRenderer;

	public bool IsCullingRearview;

	public RearviewCameras RearviewCamera { get { return rearviewCamera; } }

	public event Action OnReady;
	public bool IsReady { get; set; }

	[Inject]
	private void AddRearview()
	{
		// Live sessions wait for the vehicle. In a replay the descriptor lookup goes to replay
		// objects, so Init runs at once.
		if (ObjectUtil.IsNull(replayService))
		{
			vehicleService.SubscribeVehicleReady(Init);
		}
		else
		{
			Init();
		}
	}

	private void Init()
	{
		// Must run before SetRenderTexture, which renders into the texture chosen here.
		GetTextureFromVehicle();

		AddChild(rearviewCamera.transform);
		rearviewCamera.InvertHAxis = InvertHAxis;
		rearviewCamera.InvertVAxis = InvertVAxis;

		SetRenderTexture();
		_rearviewService.AddRearview(this);

		if (hasCanvas && ObjectUtil.IsNotNull(canvasPrefab))
		{
			AddCanvas();
		}

		IsReady = true;

		if(ObjectUtil.IsNotNull(OnReady))
		{
			OnReady();
		}
	}

	private void GetTextureFromVehicle()
	{
		var vehicle = ObjectUtil.IsNull(replayService) ?
			vehicleService.MainVehicle.GetComponentInVehicle<VehicleRearviewsDescriptor>()
			: replayService.FindReplayObjectOfType<VehicleRearviewsDescriptor>();

		foreach (var rv in vehicle.rearviews)
		{
			if (ObjectUtil.IsNull(rv) || ObjectUtil.IsNull(targetRenderTexture))
				continue;
			// The first vehicle texture with a matching name wins; null entries are skipped.
			if (rv.name == targetRenderTexture.name)
			{
				targetRenderTexture = rv;
				break;
			}
		}

		foreach (var rv in vehicle.rearviewsRenderers)
		{
			foreach (var m in rv.sharedMaterials)
			{
				if (ObjectUtil.IsNull(m))
				{
					Debug.LogError("Hay materiales nulos en " + rv.name);
				}
				else
				{
					if (m.name.Contains(targetRenderTexture.name))
					{
						rearviewRenderer = rv;
						// This break ends only the material loop, so a later matching renderer
						// replaces an earlier one.
						break;
					}
				}
			}
		}
	}

	private void AddCanvas()
	{
		// Created through the container so the prefab's components get injected.
		// Screen-space-camera mode at 0.2 draws the canvas into the mirror image.
		goCanvas = container.InstantiatePrefab(canvasPrefab);
		goCanvas.transform.parent = rearviewCamera.transform;

		Canvas c = goCanvas.GetComponent<Canvas>();
		c.renderMode = RenderMode.ScreenSpaceCamera;
		c.worldCamera = rearviewCamera.GetComponent<Camera>();
		c.planeDistance = 0.2f;

		if (!isRightRearview)
		{
			// Left mirrors turn the panel 180 degrees about Y.
			goCanvas.transform.GetChild(0).localEulerAngles = new Vector3(0f, 180, 0f);
		}
		goCanvas.transform.GetChild(0).GetComponent<IG_RearviewPanelHandler>().isRightRearview = isRightRearview;
	}

	public void AddChild(Transform t)
	{
		t.parent = transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
	}

	private void SetRenderTexture()
	{
		rearviewCamera.gameObject.GetComponent<Camera>().targetTexture = targetRenderTexture;
	}

	private void OnDestroy()
	{
		// Detaching the camera before Release keeps it from rendering into the freed texture,
		// which is the vehicle's instance when a name matched.
		rearviewCamera.gameObject.GetComponent<Camera>().targetTexture = null;
		if (targetRenderTexture != null)
		{
			targetRenderTexture.Release();
		}
		targetRenderTexture = null;
	}
}
