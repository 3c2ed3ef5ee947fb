/*
 * Drives an on-screen panel that tunes the main camera's local position and rotation with six
 * sliders. Setup waits until the camera service is ready, then records the starting pose, fills
 * the sliders and labels, and attaches listeners that write each slider to one axis of the camera.
 * Awake must find the panel canvas and ConfigureGUI must have run before Activate or Deactivate is
 * called. While the panel is active, it takes over UI input and pauses the logic camera's
 * behaviour updates. The reset button goes back to the recorded pose, and the save button writes
 * the displayed label text to a text file.
 */
using System;
using System.IO;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public partial class AWSCameraConfigurator : MonoBehaviour
{
    /// <summary>
    /// Half-range in degrees for each rotation slider; ConfigureGUI sets the minimum to -15 and the
    /// maximum to 15.
    /// </summary>
    private const float MAX_ROTATION_ANGLE = 15.0f;
    /// <summary>
    /// Read from a component on this same GameObject in Resolve, not passed in by the container.
    /// </summary>
    private IAWSCameraService _cameraService;
    /// <summary>
    /// First child of this object, found in Awake; Activate shows it and Deactivate hides it.
    /// </summary>
    private GameObject _configuratorCanvas;

    public Button resetAll;

    public Button resetTransformX;
    public Button resetTransformY;
    public Button resetTransformZ;

    public Button resetRotationX;
    public Button resetRotationY;
    public Button resetRotationZ;

    public Button saveButton;

    /// <summary>
    /// Only the rotation sliders get their range in code; the position slider ranges come from the
    /// scene.
    /// </summary>
    public Slider sliderTransformX;
    public Slider sliderTransformY;
    public Slider sliderTransformZ;

    public Slider sliderRotationX;
    public Slider sliderRotationY;
    public Slider sliderRotationZ;

    /// <summary>
    /// Labels hold slider values in "#0.000" format; SaveValues writes these strings, not the
    /// transform values.
    /// </summary>
    public Text textTransformX;
    public Text textTransformY;
    public Text textTransformZ;

    public Text textRotationX;
    public Text textRotationY;
    public Text textRotationZ;

    public Text textInfo;
    private LogicCamera _logicCamera;
    /// <summary>
    /// Pose recorded once in ConfigureGUI; RestoreValues returns the camera to it.
    /// </summary>
    private Vector3 _initialPosition;
    private Vector3 _initialRotation;

    /// <summary>
    /// Runs ConfigureGUI at once if the service is ready, otherwise defers it to the service's
    /// ready event.
    /// </summary>
    [Inject]
    private void Resolve()
    {
        _cameraService = this.GetComponent<IAWSCameraService>();
        if (_cameraService.IsServiceReady)
        {
            ConfigureGUI();
        }
        else
        {
            _cameraService.OnServiceReady += HandleOnCameraServiceReady;
        }
    }

    /// <summary>
    /// Unsubscribes before configuring, so the listeners are attached only once even if the event
    /// fires again.
    /// </summary>
    void HandleOnCameraServiceReady(IService service)
    {
        _cameraService.OnServiceReady -= HandleOnCameraServiceReady;
        ConfigureGUI();
    }

    void ConfigureGUI()
    {
        _logicCamera = _cameraService.MainCamera.GetComponent<LogicCamera>();

        _initialPosition = _cameraService.MainCamera.localPosition;
        _initialRotation = _cameraService.MainCamera.localEulerAngles;

        Vector3 pos = _cameraService.MainCamera.localPosition;
        Vector3 rot = _cameraService.MainCamera.localEulerAngles;

        // The sliders are filled before any listener is attached, so this first fill does not
        // write back to the camera.
        SetValues(pos, rot);

        resetAll.onClick.AddListener(RestoreValues);

        saveButton.onClick.AddListener(SaveValues);

        // Each listener passes one unit axis; only the component where that axis is non-zero takes
        // the slider value.
        sliderTransformX.onValueChanged.AddListener(delegate (float v)
            { UpdateTransformValues(v, textTransformX, _cameraService.MainCamera, Vector3.right); });
        sliderTransformY.onValueChanged.AddListener(delegate (float v)
            { UpdateTransformValues(v, textTransformY, _cameraService.MainCamera, Vector3.up); });
        sliderTransformZ.onValueChanged.AddListener(delegate (float v)
            { UpdateTransformValues(v, textTransformZ, _cameraService.MainCamera, Vector3.forward); });

        sliderRotationX.maxValue = MAX_ROTATION_ANGLE;
        sliderRotationX.minValue = -MAX_ROTATION_ANGLE;
        sliderRotationX.onValueChanged.AddListener(delegate (float v)
            { UpdateRotationValues(v, textRotationX, _cameraService.MainCamera, Vector3.right);});
        sliderRotationY.maxValue = MAX_ROTATION_ANGLE;
        sliderRotationY.minValue = -MAX_ROTATION_ANGLE;
        sliderRotationY.onValueChanged.AddListener(delegate (float v)
            { UpdateRotationValues(v, textRotationY, _cameraService.MainCamera, Vector3.up); });
        sliderRotationZ.maxValue = MAX_ROTATION_ANGLE;
        sliderRotationZ.minValue = -MAX_ROTATION_ANGLE;
        sliderRotationZ.onValueChanged.AddListener(delegate (float v)
            { UpdateRotationValues(v, textRotationZ, _cameraService.MainCamera, Vector3.forward); });
    }

    /// <summary>
    /// Example: which = Vector3.up, val 1.5 and position (2, 0, 3) give (2, 1.5, 3), and the label
    /// shows "1.500".
    /// </summary>
    void UpdateTransformValues(float val, Text textgo, Transform trans, Vector3 which)
    {
        Vector3 localPosition = trans.localPosition;
        trans.localPosition = new Vector3(which.x == 0.0f ? localPosition.x : val, which.y == 0.0f ? localPosition.y : val, which.z == 0.0f ? localPosition.z : val);
        textgo.text = string.Format("{0:#0.000}", val);
    }

    /// <summary>
    /// Same per-axis write on Euler angles; a value of -10 on X is stored by Unity and read back as
    /// 350.
    /// </summary>
    void UpdateRotationValues(float val, Text textgo, Transform trans, Vector3 which)
    {
        Vector3 localEulerAngles = trans.localEulerAngles;
        trans.localEulerAngles = new Vector3(which.x == 0.0f ? localEulerAngles.x : val, which.y == 0.0f ? localEulerAngles.y : val, which.z == 0.0f ? localEulerAngles.z : val);
        textgo.text = string.Format("{0:#0.000}", val); 
    }

    /// <summary>
    /// Swaps the BabelInputModule for a StandaloneInputModule so the panel's sliders get standard
    /// input, and pauses the logic camera's behaviour updates while the panel is open.
    /// </summary>
    public void Activate()
    {
        _configuratorCanvas.SetActive(true);
        _logicCamera.EnableBehaviourUpdates = false;
        EventSystem.current.gameObject.GetComponent<BabelInputModule>().enabled = false;
        // The first activation adds the standalone module; later activations re-enable the
        // existing one.
        if (EventSystem.current.gameObject.GetComponent<StandaloneInputModule>() == null)
        {
            EventSystem.current.gameObject.AddComponent<StandaloneInputModule>();
        }
        else
        {
            EventSystem.current.gameObject.GetComponent<StandaloneInputModule>().enabled = true;
        }
        
    }

    /// <summary>
    /// Reverses Activate; it needs the StandaloneInputModule that Activate adds or enables.
    /// </summary>
    public void Deactivate()
    {
        EventSystem.current.gameObject.GetComponent<StandaloneInputModule>().enabled = false;
        EventSystem.current.gameObject.GetComponent<BabelInputModule>().enabled = true;
        _configuratorCanvas.SetActive(false);
        _logicCamera.EnableBehaviourUpdates = true;
    }

    /// <summary>
    /// Setting the sliders in SetValues also fires their listeners, which write the same values to
    /// the camera again.
    /// </summary>
    public void RestoreValues()
    {
        _cameraService.MainCamera.localPosition = _initialPosition;
        _cameraService.MainCamera.localEulerAngles = _initialRotation;

        SetValues(_initialPosition, _initialRotation);
    }

    private void SetValues(Vector3 t, Vector3 r)
    {
        // DeltaAngle maps 0..360 to -180..180, so 350 becomes -10 and fits the ±15 slider instead
        // of reading as 350.
        r = new Vector3(Mathf.DeltaAngle(0f, r.x), Mathf.DeltaAngle(0f, r.y), Mathf.DeltaAngle(0f, r.z));
        sliderTransformX.value = t.x;
        sliderTransformY.value = t.y;
        sliderTransformZ.value = t.z;
        sliderRotationX.value = r.x;
        sliderRotationY.value = r.y;
        sliderRotationZ.value = r.z;

        textTransformX.text = string.Format("{0:#0.000}", t.x);
        textTransformY.text = string.Format("{0:#0.000}", t.y);
        textTransformZ.text = string.Format("{0:#0.000}", t.z);
        textRotationX.text = string.Format("{0:#0.000}", r.x);
        textRotationY.text = string.Format("{0:#0.000}", r.y);
        textRotationZ.text = string.Format("{0:#0.000}", r.z);
    }

    /// <summary>
    /// Writes two lines such as "Position [1.250,0.500,-2.000]" to awscamera_values.txt in the
    /// folder named by the Temp variable, replacing any earlier file.
    /// </summary>
    private void SaveValues()
    {
        string mydocuments = Environment.GetEnvironmentVariable("Temp") + "/awscamera_values.txt";

        StreamWriter writer = new StreamWriter(mydocuments);
        writer.WriteLine(string.Format("Position [{0},{1},{2}]", textTransformX.text, textTransformY.text, textTransformZ.text)); 
        writer.WriteLine(string.Format("Rotation [{0},{1},{2}]", textRotationX.text, textRotationY.text, textRotationZ.text));
        writer.Flush();
        writer.Close();

        textInfo.text = string.Format("Configuration saved in {0}", mydocuments);
        Debug.Log(textInfo.text);
    }

    void Awake()
    {
        // The panel canvas must be the first child of this object.
        _configuratorCanvas = transform.GetChild(0).gameObject;
    }

    void OnDestroy()
    {
        // Detaches the button listeners added in ConfigureGUI.
        resetAll.onClick.RemoveListener(RestoreValues);
        saveButton.onClick.RemoveListener(SaveValues);
    }
}
