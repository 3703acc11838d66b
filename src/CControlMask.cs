using UnityEngine;

/// <summary>
/// Singleton toggle for a full-screen mask object.
/// </summary>
public class CControlMask : CMonoSingleton<CControlMask>
{
    public GameObject m_MaskObject;

	// Use this for initialization
	void Start ()
	{
	
	}

    // Update is called once per frame
	void Update ()
	{
	
	}

    public void SetActive(bool a_bActive)
    {
        // m_MaskObject must be assigned in the inspector.
        m_MaskObject.SetActive(a_bActive);
    }

    public bool GetActive()
    {
        // Reports activeSelf, so the mask can read as active while a parent is hidden.
        return m_MaskObject.activeSelf;
    }
}
