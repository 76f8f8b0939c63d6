using System.Collections.Generic;
using UnityEngine;

public class SerialisationManager : Singleton<SerialisationManager> {
    /// <summary>
    /// References to existing Scene objects.
    /// </summary>
    [SerializeField] private List<Object> m_references = new List<Object>();
    public List<Object> References {
        get { return m_references; }
    }

    /// <summary>
    /// Add an references to an existing Scene object.
    /// </summary>
    public string AddReference(Object obj) {
        // Duplicates are not added, but the returned key is only the object's name.
        if (!m_references.Contains(obj)) {
            m_references.Add(obj);
        }
        return obj.name;
    }

    /// <summary>
    /// Gets the reference for the specified name.
    /// </summary>
    public Object GetReference(string refname) {
        // Lookup is by name, so objects sharing a name resolve to the first one added.
        return m_references.Find(c => c.name == refname);
    }
}
