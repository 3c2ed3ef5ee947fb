/*
 * Drives one traffic light's visuals from its TSTrafficLight. InitializeTrafficLight binds the
 * halo lamps of a GraphicTrafficLight to the logical lights. It also finds the digit timers, an
 * optional barrier animator and audio managers, then subscribes to light changes. Each change
 * restarts the countdown and plays sounds. On red it lowers the barrier and blinks the red lamp,
 * and it starts raising the barrier when the countdown shows 04. SetTrafficLightOn and
 * DisableTrafficLight set the lamps directly, without the logical light.
 */
using System.Collections;
using System.Linq;

using UnityEngine;

using TellaDor.Graphics;
using TellaDor.Services.Audio.Managers;

[RequireComponent(typeof(TSTrafficLight))]
public class LogicTrafficLight : MonoBehaviour
{
    public int _id;

    public GameObject greenLight;
    public GameObject yellowLight;
    public GameObject redLight;

    public bool hasSound = false;

    public float currentTime = 0;

    /// <summary>
    /// Digit groups found under the graphic light; each group's materials take the count's
    /// characters in order.
    /// </summary>
    private MaterialsGroupDescriptor[] timers;
    private Animator anim;
    public GameObject barrier;

    public TSTrafficLight tsTrafficLight;

    private TSTrafficLight[] tsTrafficLightsNet;
    private TrafficLightAudioManager[] trafficLightAudioManagers;

    /// <summary>
    /// Length of the barrier clip in seconds; it is compared with barrierTime to decide where
    /// raising starts.
    /// </summary>
    float clipDuration = 6f;

    /// <summary>
    /// barrierTime counts seconds since lowering began, but only while this flag is set; a barrier
    /// collision clears the flag.
    /// </summary>
    private bool barrierTimeCounting = false;
    private float barrierTime = 0;

    /// <summary>
    /// Texture step per digit: digit d shifts the mask by d times offsetX, so 7 gives 0.7 with the
    /// default.
    /// </summary>
    public float offsetX = 0.1f;

    TSTrafficLight.LightType lastColor;

    Vector2 maskOffset = Vector2.zero;

    public void InitializeTrafficLight(GraphicTrafficLight vGTF)
    {
        tsTrafficLight = GetComponent<TSTrafficLight>();
        // Each logical light gets the halo child whose name contains its color. If several
        // children match, the last one wins; if none match, the old objects are kept.
        foreach (TSTrafficLight.TSLight ts in tsTrafficLight.lights)
        {
            switch (ts.lightType)
            {
                case TSTrafficLight.LightType.Green:
                    foreach (Transform item in vGTF._Halo.transform)
                    {
                        if (item.name.Contains("Green"))
                        {
                            greenLight = item.gameObject;
                            ts.lightGameObject = item.gameObject;
                        }
                    }
                    break;
                case TSTrafficLight.LightType.Yellow:
                    foreach (Transform item in vGTF._Halo.transform)
                    {
                        if (item.name.Contains("Yellow"))
                        {
                            yellowLight = item.gameObject;
                            ts.lightGameObject = item.gameObject;
                        }
                    }
                    break;
                case TSTrafficLight.LightType.Red:
                    foreach (Transform item in vGTF._Halo.transform)
                    {
                        if (item.name.Contains("Red"))
                        {
                            redLight = item.gameObject;
                            ts.lightGameObject = item.gameObject;
                        }
                    }
                    break;
            }
        }

        timers = vGTF.GetComponentsInChildren<MaterialsGroupDescriptor>();
        anim = vGTF.GetComponentInChildren<Animator>();
        // The barrier is first the graphic light's object. It is replaced by root/Barrier_bn under
        // the animator when that bone exists.
        barrier = vGTF.gameObject;

        if (anim.IsNotNull())
        {
            vGTF.OnBarrierCollision += VGTF_OnBarrierCollision;
            enabled = true;
            var goRoot = anim.transform.Find("root");
            if (goRoot.IsNotNull())
            {
                var goBarrier = goRoot.transform.Find("Barrier_bn");
                if (goBarrier.IsNotNull())
                {
                    barrier = goBarrier.gameObject;
                }
            }
        }
        else
        {
            // Without an animator the component is disabled, so Update never counts barrier time.
            // The event handlers still run.
            enabled = false;
        }

        if (hasSound)
        {
            // Audio managers are looked up only when hasSound is set, and the sound branches check
            // hasSound before using them.
            trafficLightAudioManagers = vGTF.gameObject.GetComponentsInChildren<TrafficLightAudioManager>();
        }

        tsTrafficLight.OnLightChanged += OnTrafficLightChanged;

        // Collects every TSTrafficLight under the same parent, including inactive ones.
        tsTrafficLightsNet = transform.parent.GetComponentsInChildren<TSTrafficLight>(true);

    }

    void Update()
    {
        if (barrierTimeCounting)
            barrierTime += Time.deltaTime;
    }

    /// <summary>
    /// A solid object hitting the barrier freezes its animation and stops the timing, so the
    /// barrier stays where it is.
    /// </summary>
    void VGTF_OnBarrierCollision()
    {
        anim.enabled = false;
        barrierTimeCounting = false;
    }

    public void DisableTrafficLight()
    {
        if (tsTrafficLight.IsNotNull())
        {
            tsTrafficLight.enabled = false;
            // Stops the logical light's coroutines as well as disabling it, then hides each bound
            // lamp.
            tsTrafficLight.StopAllCoroutines();
        }
        if (greenLight.IsNotNull())
        {
            greenLight.SetActive(false);
        }
        if (yellowLight.IsNotNull())
        {
            yellowLight.SetActive(false);
        }
        if (redLight.IsNotNull())
        {
            redLight.SetActive(false);
        }
    }

    public void SetTrafficLightOn(TSTrafficLight.LightType lightOn, int timer, int rotX)
    {
        if (greenLight.IsNotNull())
        {
            greenLight.SetActive(lightOn == TSTrafficLight.LightType.Green);
        }
        if (yellowLight.IsNotNull())
        {
            yellowLight.SetActive(lightOn == TSTrafficLight.LightType.Yellow);
        }
        if (redLight.IsNotNull())
        {
            redLight.SetActive(lightOn == TSTrafficLight.LightType.Red);
        }

        // The count is padded to two characters, so 7 becomes "07". A value of 100 or more gives
        // three characters, and a group with fewer materials drops the extra ones.
        char[] chars = timer.ToString().PadLeft(2, '0').ToCharArray();

        // Yellow shows no numbers: the digits are hidden, and the barrier and lastColor are left
        // unchanged.
        if (lightOn == TSTrafficLight.LightType.Yellow)
        {
            SetTimers(false);
            return;
        }

        foreach (var item in timers) // Passa os grupos de números (apenas um numero em cada grupo)
        {
            int i = 0; //contador

            foreach (var matDesc in item.MaterialsGroup) // Cada número (0 a 9, sendo que no grupo pode haver o número inteiro ou parte daquele grupo)
            {
                if (i >= chars.Length)
                    break;

                // The digit color index is the LightType value cast to int, so the enum order
                // picks the color.
                matDesc.BlockColorElement = (int)lightOn;

                matDesc.gameObject.SetActive(true);

                maskOffset.x = int.Parse(chars[i].ToString()) * offsetX;

                matDesc.OffsetColorMask = maskOffset;

                i++;
            }
            item.SetProperties();
        }

        if (anim.IsNotNull())
        {
            // The barrier is set straight to rotX degrees about X, and the animator is turned off
            // so it does not move it again.
            Quaternion q = new Quaternion();
            q.eulerAngles = new Vector3(rotX, 0, 0);
            barrier.transform.localRotation = q;

            anim.enabled = false;
        }
        lastColor = lightOn;
    }

    /// <summary>
    /// Reads the color back from which lamp is active. Green wins over yellow, and anything else,
    /// including all lamps off, reports red.
    /// </summary>
    public TSTrafficLight.LightType LightOn()
    {
        if (greenLight.IsNotNull() && greenLight.activeInHierarchy)
        {
            return TSTrafficLight.LightType.Green;
        }
        else if (yellowLight.IsNotNull() && yellowLight.activeInHierarchy)
        {
            return TSTrafficLight.LightType.Yellow;
        }
        else
        {
            return TSTrafficLight.LightType.Red;
        }
    }


    private void OnTrafficLightChanged()
    {
        // Each change cancels the running countdown and the red blinking before new ones start.
        StopAllCoroutines();

        if (tsTrafficLight.currentLight.lightType == TSTrafficLight.LightType.Green)
        {
            if (hasSound && trafficLightAudioManagers.Length > 0)
                foreach (var item in trafficLightAudioManagers)
                    item.PlayGreenLightSound();

            if (timers.Length > 0)
            {
                foreach (MaterialsGroupDescriptor item in timers)
                {
                    foreach (MaterialDescriptor matDesc in item.MaterialsGroup)
                    {
                        matDesc.BlockColorElement = (int)tsTrafficLight.currentLight.lightType;
                    }
                    item.SetProperties();
                }
                StartCoroutine(Co_Timer(tsTrafficLight.currentLight.lightTime));
            }
        }
        else if (tsTrafficLight.currentLight.lightType == TSTrafficLight.LightType.Red)
        {
            if (hasSound && trafficLightAudioManagers.Length > 0)
                foreach (var item in trafficLightAudioManagers)
                    item.PlayRedLightSound();

            if (timers.Length > 0)
            {
                foreach (MaterialsGroupDescriptor item in timers)
                {
                    foreach (MaterialDescriptor matDesc in item.MaterialsGroup)
                    {
                        matDesc.BlockColorElement = (int)tsTrafficLight.currentLight.lightType;
                    }
                    item.SetProperties();
                }
            }

            // When the next light is also red, the countdown covers both; for example, 10 s of red
            // followed by 5 s of red counts from 15.
            if (tsTrafficLight.GetNextLight().lightType == TSTrafficLight.LightType.Red)
            {
                StartCoroutine(Co_Timer(tsTrafficLight.currentLight.lightTime + tsTrafficLight.GetNextLight().lightTime));
            }
            else
            {
                StopAllCoroutines();
                StartCoroutine(Co_Timer(tsTrafficLight.currentLight.lightTime));
            }

            if (anim.IsNotNull())
            {

                // DownBarrier restarts from the beginning, and the barrier timer resets so
                // IsGreenForBarrier can start the raise part way.
                anim.enabled = true;
                anim.Play("DownBarrier", -1, 0f);
                barrierTime = 0;
                barrierTimeCounting = true;
                StartCoroutine(Co_RedLights(tsTrafficLight.currentLight.lightTime));
            }

        }
        else
        {
            // Any other light type hides the digits and starts no countdown.
            if (timers.Length > 0)
                SetTimers(false);
        }
    }

    private void IsGreenForBarrier()
    {
        anim.enabled = true;

        // If lowering lasted longer than the clip, UpBarrier plays from its start. Otherwise it
        // starts at normalized time (clipDuration - barrierTime) / clipDuration; for example, 2 s
        // into a 6 s clip starts at about 0.67.
        if (barrierTime > clipDuration)
        {
            anim.Play("UpBarrier", -1, 0);
        }
        else
        {
            anim.Play("UpBarrier", -1, ((clipDuration - barrierTime) / clipDuration));
        }

        barrierTime = 0;
    }

    IEnumerator Co_Timer(float time)
    {
        // The time is truncated to whole seconds, so 12.8 becomes 12. The loop subtracts before
        // drawing, so it shows 11 down to 00, one step per second, then hides the digits.
        currentTime = (int)time;

        SetTimers(true);

        while (currentTime > 0)
        {

            currentTime--;

            char[] chars = currentTime.ToString().PadLeft(2, '0').ToCharArray();

            foreach (var item in timers) // Passa os grupos de números (apenas um numero em cada grupo)
            {
                int i = 0; //contador

                foreach (var matDesc in item.MaterialsGroup) // Cada número (0 a 9, sendo que no grupo pode haver o número inteiro ou parte daquele grupo)
                {
                    if (i >= chars.Length)
                        break;

                    maskOffset.x = int.Parse(chars[i].ToString()) * offsetX;

                    matDesc.OffsetColorMask = maskOffset;

                    i++;
                }
                item.SetProperties();
            }

            // On red, the barrier starts rising when the displayed count reaches 04.
            if (anim.IsNotNull() && currentTime == 4 && tsTrafficLight.currentLight.lightType == TSTrafficLight.LightType.Red)
            {
                IsGreenForBarrier();
            }

            yield return new WaitForSeconds(1f);
        }

        SetTimers(false);
    }

    /// <summary>
    /// Shows or hides every digit material object without changing its digit.
    /// </summary>
    private void SetTimers(bool status)
    {
        foreach (var item in timers) // Passa os grupos de números (apenas um numero em cada grupo)
        {
            foreach (var matDesc in item.MaterialsGroup) // Cada número (0 a 9, sendo que no grupo pode haver o número inteiro ou parte daquele grupo)
            {
                matDesc.gameObject.SetActive(status);
            }
        }
    }

    /// <summary>
    /// Blinks the red lamp by swapping its first two children every quarter second for the given
    /// time, then hides the lamp; 10 s gives 40 swaps. The red lamp needs at least two children.
    /// </summary>
    IEnumerator Co_RedLights(float time)
    {
        bool state = true;
        redLight.gameObject.SetActive(true);
        while (time > 0)
        {
            time -= 0.25f;
            yield return new WaitForSeconds(0.25f);
            redLight.transform.GetChild(0).gameObject.SetActive(state);
            redLight.transform.GetChild(1).gameObject.SetActive(!state);
            state = !state;
        }
        redLight.gameObject.SetActive(false);
    }
}
