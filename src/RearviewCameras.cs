/*
 * Aims a rearview mirror camera. Without VR it is ready at once, and player input rotates this
 * transform. With VR or DebugMode it waits for the camera service. Then each frame it reflects a
 * ray from the VR camera off the mirror surface to aim this camera, while input rotates the
 * sibling PseudoMirror. Input is applied only between Activate and DeActivate.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;
using Rewired;
using TellaDor.Services;

public partial class RearviewCameras : MonoBehaviour
{
	private readonly string logTag = "RearviewCamera";

	public float m_AllowedRotationAngle = 20f;
	/// <summary>
	/// Input is scaled by deltaTime and this rate, so a held input of 1 for two seconds moves 3
	/// degrees.
	/// </summary>
	public float m_DegreesPerSecond = 1.5f;

	/// <summary>
	/// Single slot: the raycast reports at most one hit without per-frame allocation.
	/// </summary>
	private RaycastHit[] _hits = new RaycastHit[1];

	private Vector3 m_Rotation;
	private Vector3 m_Input;

	/// <summary>
	/// Setting clamps X and Y, keeps Z and always writes this transform, even in VR mode.
	/// </summary>
	public Vector3 Rotation
	{
		get
		{
			return m_Rotation;
		}
		set
		{
			m_Rotation = value;
			//clamp values between min and max rotation
			m_Rotation.x = Mathf.Clamp(m_Rotation.x, -m_AllowedRotationAngle, m_AllowedRotationAngle);
			m_Rotation.y = Mathf.Clamp(m_Rotation.y, -m_AllowedRotationAngle, m_AllowedRotationAngle);
			transform.localEulerAngles = m_Rotation;
		}
	}

	public bool InvertHAxis = false;
	public bool InvertVAxis = false;


	[Header("VR Reflection")]
	public LayerMask LayersToCheck;
	public bool DebugMode;

	bool _IsReady = false;
	bool m_IsCurrentRearview = false;
	
	bool _isVREnabled = false;
	IAWSCameraService _cameraService;

	[Inject]
	private void Construct(IAWSCameraService cameraService, TellaDor.Services.VR.IGlobalVRService globalVrService)
	{
		_cameraService = cameraService;
		_isVREnabled = globalVrService.IsVR() || DebugMode;

		if (_isVREnabled)
		{
			if (_cameraService.IsServiceReady)
			{
				ConfigureVRCamera();
			}
			else
			{
				_cameraService.OnServiceReady += HandleOnServiceReady;
			}
		}
		else
		{
			_IsReady = true;
		}
	}
	
	void HandleOnServiceReady(IService service)
	{
		// Unsubscribing first keeps ConfigureVRCamera to a single run.
		_cameraService.OnServiceReady -= HandleOnServiceReady;
		ConfigureVRCamera();
	}

	void Awake()
	{
		m_Rotation = transform.localEulerAngles;
	}

	void Update()
	{
		AdjustVRRotation();
		AdjustRearviewRotation();
	}

	Transform _vrCamera;
	Transform _mirror;

	void AdjustVRRotation()
	{
		// In DebugMode this guard never returns, so reflection runs regardless of readiness.
		if (!_isVREnabled || !_IsReady)
		{
			if (!DebugMode)
			{
				return;
			}
		}


		Vector3 rayDir = _mirror.position - _vrCamera.position;
		// The ray reaches at most 2 units and hits only LayersToCheck.
		if (Physics.RaycastNonAlloc(_vrCamera.position, rayDir, _hits, 2.0f, LayersToCheck) > 0)
		{
			RaycastHit hit = _hits[0];
			// Mirroring the view ray about the surface normal gives the direction a viewer would
			// see in the mirror.
			Vector3 inDir = Vector3.Reflect(rayDir, hit.normal);
			transform.rotation = Quaternion.LookRotation(inDir);

			if (DebugMode)
			{
				Debug.DrawRay(_vrCamera.position, rayDir, Color.blue);
				Debug.DrawRay(hit.point, hit.normal * 5, Color.red);
				Debug.DrawRay(hit.point, inDir, Color.yellow);
			}
		}
	}

	void AdjustRearviewRotation()
	{
		if (!m_IsCurrentRearview || !_IsReady)
		{
			return;
		}

		Vector3 inputRotationVector = m_Rotation;
		// Input drives the stored rotation, then the clamp keeps X and Y within plus or minus
		// m_AllowedRotationAngle, which is 20 degrees by default.
		inputRotationVector += m_Input * Time.deltaTime * m_DegreesPerSecond;
		
		//clamp values between min and max rotation
		inputRotationVector.x = Mathf.Clamp(inputRotationVector.x, -m_AllowedRotationAngle, m_AllowedRotationAngle);
		inputRotationVector.y = Mathf.Clamp(inputRotationVector.y, -m_AllowedRotationAngle, m_AllowedRotationAngle);
		
		// rotate
		m_Rotation = inputRotationVector;
		if(_isVREnabled || DebugMode)
		{
			_mirror.localEulerAngles = m_Rotation;
		}
		else
		{
			transform.localEulerAngles = m_Rotation;
		}
	}

	public void SetInput(float horizontal, float vertical)
	{
		// Horizontal input yaws around Y and vertical input pitches around X.
		m_Input.y = InvertHAxis ? -horizontal : horizontal;
		m_Input.x = InvertVAxis ? -vertical : vertical;
	}

	void ConfigureVRCamera()
	{
		_mirror = transform.parent.Find("PseudoMirror");
		if (!_mirror) Debug.LogWarning("No existe PseudoMirror");
		// The VR eye is the first camera under MainCamera, itself included, whose name lacks "UI".
		// Readiness is set even if no camera matches.
		Camera[] childenCameras = _cameraService.MainCamera.GetComponentsInChildren<Camera>();
		bool camFound = false;
		for (int i=0; !camFound && i < childenCameras.Length; ++i)
		{
			Camera current = childenCameras[i];
			if (!current.name.Contains("UI"))
			{
				_vrCamera = current.transform;
				camFound = true;
			}
		}
		_IsReady = true;
	}

	public void Activate()
	{
		Debug.Log(logTag + " Activating rearview[" + transform.parent.name + "]");
		m_IsCurrentRearview = true;
	}

	public void DeActivate()
	{
		Debug.Log(logTag + " DeActivating rearview[" + transform.parent.name + "]");
		m_IsCurrentRearview = false;
	}

	public bool CheckSingleMirror(Vector3 min, Vector3 max)
	{
		if (!b_check_coord(m_Rotation.x, min.x, max.x))
			return false;
		if (!b_check_coord(m_Rotation.y, min.y, max.y))
			return false;
		return true;
	}

	/// <summary>
	/// Inclusive range test that swaps the bounds if they are given reversed, so 5 against (10, 0)
	/// is true.
	/// </summary>
	bool b_check_coord(float nbr_check, float bottom, float top)
	{
		if (bottom > top)
		{
			float new_top = bottom;
			float new_bottom = top;
			bottom = new_bottom;
			top = new_top;
		}
		return (nbr_check >= bottom && nbr_check <= top) ? true : false;
	}

	public void RandomizeSingleMirror(Vector3 inMin, Vector3 inMax, Vector3 outMin, Vector3 outMax)
	{
		// Picks a value in the outer range but outside the inner one. It draws from a range
		// shortened by the inner width, then shifts draws at or above inMin past inMax. With out
		// -20..20 and in -5..5, a draw of 3 becomes 13 and -8 stays. Z is kept and no clamp is
		// applied.
		float rand_x = Random.Range(outMin.x, (outMax.x - (inMax.x - inMin.x)));
		float rand_y = Random.Range(outMin.y, (outMax.y - (inMax.y - inMin.y)));
		rand_x = rand_x < inMin.x ? rand_x : rand_x + (inMax.x - inMin.x);
		rand_y = rand_y < inMin.y ? rand_y : rand_y + (inMax.y - inMin.y);
		Vector3 randVector = new Vector3(rand_x, rand_y, m_Rotation.z);
		m_Rotation = randVector;
		if(_isVREnabled || DebugMode)
		{
			_mirror.localEulerAngles = m_Rotation;
		}
		else
		{
			transform.localEulerAngles = m_Rotation;
		}
	}
}
