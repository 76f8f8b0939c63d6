using UnityEngine;

/// <summary>
/// Base class for Components that can be serialised.
/// </summary>
public class SerialisableComponent : MonoBehaviour {
    /// <summary>
    /// Is this SerialisableComponent in a GameObject in the Scene?
    /// </summary>
    public bool IsInScene { get; set; }

    protected virtual void Awake() {
        // Set in Awake, so only components that have been awoken in a scene report true.
        IsInScene = true;
    }
}
