/*
 * MonoSingleton component that calls CheckResponse on every registered WS each half second and
 * removes those that report a delivered result. The list is static, so all instances share it, and
 * polling begins in Start.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class WSManager : MonoSingleton<WSManager>
{
    public override void Init()
    {
        // The object is kept across scene loads only when Instance tests false during Init.
        if (!MonoSingleton<WSManager>.Instance)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    const float m_UpdateDelay = 0.5f;

    private void Start()
    {
        StartCoroutine(UpdateCoroutine());
    }

    static List<WS> m_WSs = new List<WS> ();

    public void Register(WS ws)
	{
		m_WSs.Add(ws);
	}

	public int remainingTask
	{
		get { return m_WSs.Count; }
	}

	IEnumerator UpdateCoroutine()
	{
		while(true)
		{
			// Finished services are collected first and removed in a second pass, so the indexed
			// loop never sees the list change.
			List<WS> wssToRemove = new List<WS>();
			for (int i=0; i<m_WSs.Count; i++)
			{
                if (m_WSs[i].CheckResponse())
                {
                    wssToRemove.Add(m_WSs[i]);
                }
			}

			for (int i = 0; i < wssToRemove.Count; i++)
			{
                if (m_WSs.Contains(wssToRemove[i]))
                {
                    m_WSs.Remove(wssToRemove[i]);
                }
			}

			yield return new WaitForSeconds (m_UpdateDelay);
		}

	}

	public override string ToString()
	{
		return "[WSManager] Pending elements:" + m_WSs.Count;
	}
}
