/*
 * Every 0.3 seconds while enabled, adds a ControllerChecker to each direct child that has children
 * of its own and removes it from each child that has none, so only populated child slots poll
 * input.
 */
using System.Collections;
using UnityEngine;

internal class ControllerFinder : MonoBehaviour
{
    public void OnEnable()
    {
        StartCoroutine(FindControllers());
    }

    public void OnDisable()
    {
        // Stops the polling loop; re-enabling starts a fresh one.
        StopAllCoroutines();
    }

    private IEnumerator FindControllers()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.3f);
            foreach (Transform child in transform)
            {
                if (child.childCount > 0)
                {
                    if (child.GetComponent<ControllerChecker>() == null)
                    {
                        // hook up
                        child.gameObject.AddComponent<ControllerChecker>();
                    }
                }
                if (child.childCount == 0)
                {
                    if (child.GetComponent<ControllerChecker>() != null)
                    {
                        // destroy
                        Destroy(child.GetComponent<ControllerChecker>());
                    }
                }
            }
        }
    }
}
