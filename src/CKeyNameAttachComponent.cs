/*
 * At Start, adds a component of type T to this object and to each active descendant whose name
 * contains the key name followed by at least one more character. For example, key Btn matches
 * Btn01 and MyBtnA but not Btn alone. The key is used as a regex pattern, so KeyName must be set
 * before Start. Otherwise AddComponent must be called again, and an empty key adds nothing.
 * Objects that already have a T are skipped.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class CKeyNameAttachComponent<T> : MonoBehaviour
{
    protected string m_KeyName = string.Empty;

    //---------------------------------
    private void Start()
    {
        AddComponent();
    }

    private void Update()
    {
    }

    //-----------------------------------
    public string KeyName
    {
        set { m_KeyName = value; }
        get { return m_KeyName; }
    }

    //-----------------------------------
    public void AddComponent()
    {
        if (m_KeyName.Length == 0)
        {
            return;
        }

        foreach (Transform obj in GetComponentsInChildren<Transform>())
        {
            if (Regex.IsMatch(obj.name, m_KeyName + ".+") && 
                obj.gameObject.GetComponent(typeof(T)) == null)
            {
                obj.gameObject.AddComponent(typeof(T));
            }
        }
    }
}
