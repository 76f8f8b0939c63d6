/*
 * Holds one Component reference inside a class marked as serializable.
 */
using System;
using UnityEngine;

[Serializable]
public class SerialisationReference {
    public Component component;
}
