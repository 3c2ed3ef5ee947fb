// Stand-in for TSTrafficLight (iTS, Intelligent Traffic System): a traffic light that runs through its lights
// in order, each for its lightTime seconds (a coroutine), shows the current light's object and raises
// OnLightChanged at each change.
using System;
using System.Collections;
using UnityEngine;

public class TSTrafficLight : MonoBehaviour
{
    public enum LightType
    {
        Green,
        Yellow,
        Red
    }

    [Serializable]
    public class TSLight
    {
        public LightType lightType;
        public float lightTime;
        public GameObject lightGameObject;
    }

    public TSLight[] lights = new TSLight[0];
    public TSLight currentLight;
    public int lightToPlay;

    public event Action OnLightChanged;

    private void Start()
    {
        if (lights.Length > 0)
        {
            StartCoroutine(Cycle());
        }
    }

    public TSLight GetNextLight()
    {
        return lights[(lightToPlay + 1) % lights.Length];
    }

    private IEnumerator Cycle()
    {
        while (true)
        {
            currentLight = lights[lightToPlay];
            for (var i = 0; i < lights.Length; i++)
            {
                if (lights[i].lightGameObject != null)
                {
                    lights[i].lightGameObject.SetActive(i == lightToPlay);
                }
            }
            if (OnLightChanged != null)
            {
                OnLightChanged();
            }
            yield return new WaitForSeconds(currentLight.lightTime);
            lightToPlay = (lightToPlay + 1) % lights.Length;
        }
    }
}
