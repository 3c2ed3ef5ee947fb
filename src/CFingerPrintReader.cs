/*
 * Abstract Unity component whose first instance becomes a singleton that survives scene loads;
 * static wrappers forward to that instance's abstract reader methods. Each static accessor returns
 * null or false when no instance exists. Otherwise it delegates to the singleton's overrides, or
 * it returns the FIR text and base64 WSQ fields that subclasses fill in.
 */
using UnityEngine;

public abstract class CFingerPrintReader : MonoBehaviour
{
    protected string textFIR = null;
    protected string base64WSQ = null;

	private static CFingerPrintReader m_Singleton = null;

    public abstract string NonStaticGetFingerCode();


    public abstract bool NonStaticReadFingerprint();

    public abstract bool IsWorking();
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static CFingerPrintReader GetSingleton()
	{
		return m_Singleton;
	}

	private void Awake()
	{
		if (!m_Singleton)
		{
			m_Singleton = this;
			DontDestroyOnLoad (gameObject);
		}
		else
		{
			// Only this component is removed from a duplicate; its GameObject stays in the scene.
			Destroy (this);
		}
	}

    public static string GetFingerCode()
    {
        if (!m_Singleton)
        {
            return null;
        }
        return GetSingleton().NonStaticGetFingerCode();
    }

    public static bool ReadFingerprint()
    {
        if (!m_Singleton)
        {
            return false;
        }
        return GetSingleton().NonStaticReadFingerprint();
    }

    public static string GetTextFIR()
    {
        if (m_Singleton)
        {
            return m_Singleton.textFIR;
        }
        return null;
    }

    public static string GetBase64WSQ()
    {
        if (m_Singleton)
        {
            return m_Singleton.base64WSQ;
        }
        return null;
    }



}
