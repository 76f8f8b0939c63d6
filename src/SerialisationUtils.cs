using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Serialisation utilities.
/// </summary>
public static class SerialisationUtils {
    /// <summary>
    /// Path to resource for SerialisationManager.
    /// </summary>
    private static string ManagerPath = "Assets/Game/Prefabs/Managers/SerialisationManager.prefab";

    /// <summary>
    /// Maximum recursion depth when serialising.
    /// </summary>
    private const int MaxSerialiseDepth = 10;

    /// <summary>
    /// Serialise the specified obj.
    /// </summary>
    public static object Serialise(object obj, int depth = 0) {
        if (++depth >= MaxSerialiseDepth) {
            return null;
        }

        if (obj == null) {
            // Serialise nulls as nulls
            return null;
        }
        Type type = obj.GetType();
        if (type.IsPrimitive || type == typeof(string)) {
            // Serialise primitives and strings
            return obj;
        }
        if (type.IsEnum) {
            // Serialise enums as string
            return obj.ToString();
        }
        if (type.GetInterface("IList") != null) {
            // Serialise collections as ArrayLists of objects
            IList list = obj as IList;
            ArrayList l = new ArrayList(list.Count);
            foreach (var x in list) {
                l.Add(Serialise(x, depth));
            }
            return l;
        }

        if (type.IsClass) {
            // Special case for SerialisableComponents and classes referencing them.
            if (type.IsSubclassOf(typeof(SerialisableComponent))) {
                // SerialisableComponents are serialised as Hashtable including all its siblings
                var component = obj as SerialisableComponent;
                var gameObject = component.gameObject;
                var siblingComponents = new List<UnityEngine.Component>(gameObject.GetComponents<UnityEngine.Component>());
                siblingComponents.Remove(component);
                siblingComponents.RemoveAll(c => c.GetType() == typeof(UnityEngine.Transform));

                var hashtable = new Hashtable {
                    { "_name", gameObject.name },
                };

                SerialiseComponent(component, hashtable, depth);

                if (siblingComponents.Count > 0) {
                    ArrayList siblings = new ArrayList();
                    foreach (UnityEngine.Component c in siblingComponents) {
                        var cht = new Hashtable();
                        SerialiseComponent(c, cht, depth);
                        siblings.Add(cht);
                    }
                    hashtable.Add("_siblings", siblings);
                }

                return hashtable;
            }

            if (type.IsSubclassOf(typeof(UnityEngine.Component))) {
                // Components are references so we store ref to the object
                var r = new Hashtable {
                    { "_ref", AddReference(obj as UnityEngine.Component) },
                };
                return r;
            }

            if (type.IsSubclassOf(typeof(UnityEngine.ScriptableObject))) {
                // ScriptableObjects are references so we store ref to the object
                var r = new Hashtable {
                    { "_ref", AddReference(obj as UnityEngine.ScriptableObject) },
                };
                return r;
            }

            // Serialise other class types:
            // Store an Hashtable of all fields
            {
                var hashtable = new Hashtable();
                var fields = type.GetFields();
                foreach (var field in fields) {
                    var value = field.GetValue(obj);
                    hashtable[field.Name] = Serialise(value, depth);
                }
                return hashtable;
            }
        }

        if (type.IsValueType) {
            // Serialise struct value types:
            // Store an Hashtable of all fields
            {
                var hashtable = new Hashtable();
                var fields = type.GetFields();
                foreach (var field in fields) {
                    if (!field.IsStatic) {
                        var value = field.GetValue(obj);
                        hashtable[field.Name] = Serialise(value, depth);
                    }
                }
                return hashtable;
            }
        }

        // Unsupported type. This is a bug
        return "Unhandled type: " + type.Name;
    }

    /// <summary>
    /// Deserialise the specified type with value.
    /// </summary>
    public static object Deserialise(Type type, object value, Transform parent = null) {
        if (type == typeof(int)) {
            // Deserialise int (handle double and string values)
            if (value is double) {
                return (int) (double) value;
            } else {
                int i;
                if (value is string && Int32.TryParse((string) value, out i)) {
                    return i;
                } else {
                    return 0;
                }
            }
        }
        if (type == typeof(float)) {
            // Deserialise float (handle double and string values)
            if (value is double) {
                return (float) (double) value;
            } else {
                float f;
                if (value is string && Single.TryParse((string) value, out f)) {
                    return f;
                } else {
                    return 0f;
                }
            }
        }
        if (type == typeof(bool)) {
            // Deserialise bool (handle bool and string values)
            if (value is bool) {
                return (bool) value;
            } else {
                bool b;
                if (value is string && Boolean.TryParse((string) value, out b)) {
                    return b;
                } else {
                    return false;
                }
            }
        }
        if (type == typeof(string)) {
            // Deserialise string (handle types which may have been parsed automatically)
            return value == null ? null : value.ToString();
        }
        if (type.IsEnum) {
            // Deserialise enum as string
            return Enum.Parse(type, value.ToString());
        }
        if (type.IsArray) {
            // Deserialise array
            ArrayList valueList = value as ArrayList;
            if (valueList == null) {
                return null;
            }
            IList list = type.GetConstructors()[0].Invoke(new object[]{ valueList.Count }) as IList;
            Type elementType = type.GetElementType();
            int i = 0;
            foreach (var v in valueList) {
                list[i++] = Deserialise(elementType, v, parent);
            }
            return list;
        }
        if (type.GetInterface("IList") != null) {
            // Deserialise collection
            if (value == null) {
                return null;
            }
            IList list = type.GetConstructors()[0].Invoke(null) as IList;
            Type elementType = type.GetElementType();
            if (type.IsGenericType) {
                elementType = type.GetGenericArguments()[0];
            }
            foreach (var v in (value as ArrayList)) {
                list.Add(Deserialise(elementType, v, parent));
            }
            return list;
        }

        if (type.IsClass) {
            if (value == null) {
                return null;
            }
            if (value.GetType() != typeof(Hashtable)) {
                return null;
            }
            // Deserialise classes
            var hashtable = value as Hashtable;
            if (type.IsSubclassOf(typeof(SerialisableComponent))) {
                // Deserialise all SerialisableComponents declared on dependant objects.
                var gameObject = new GameObject(hashtable.GetString("_name")) {
                    #if UNITY_EDITOR
                    isStatic = false,
                    #endif
                };
                gameObject.SetActive(false);
                gameObject.transform.parent = parent;
                parent = gameObject.transform;
                var deserialised = DeserialiseComponent(hashtable, gameObject, parent);
                var siblings = hashtable.GetArrayList("_siblings");
                foreach (Hashtable siblingHashTable in siblings) {
                    DeserialiseComponent(siblingHashTable, gameObject, parent);
                }
                return deserialised;
            } else if (type.IsSubclassOf(typeof(UnityEngine.Component)) || type.IsSubclassOf(typeof(UnityEngine.ScriptableObject))) {
                // Deserialise Component references
                var refname = hashtable.GetString("_ref");
                return GetReference(refname);
            } else {
                // Possible equality class without a static constructor. Lets see if we can construct this class an reassign the fields.
                var constructors = type.GetConstructors();
                foreach (var constructor in constructors) {
                    var parameters = constructor.GetParameters();
                    if (parameters.Length == 0) {
                        var obj = constructor.Invoke(null);
                        DeserialiseFields(obj, hashtable, parent);
                        return obj;
                    }
                }
                return null;
            }
        }

        if (type.IsValueType) {
            // Deserialise struct value type
            var obj = FormatterServices.GetUninitializedObject(type);
            var hashtable = value as Hashtable;
            DeserialiseFields(obj, hashtable, parent);
            return obj;
        }

        return null;
    }
        
    /// <summary>
    /// Serialises the component to a hashtable.
    /// </summary>
    private static void SerialiseComponent(Component component, Hashtable hashtable, int depth) {
        // Record the data required to deserialise this component.
        hashtable["_type"] = component.GetType().FullName;

        // Save all fields on our type.
        var fields = component.GetType().GetFields();
        foreach (var field in fields) {
            var value = field.GetValue(component);
            hashtable[field.Name] = Serialise(value, depth);
        }
    }

    /// <summary>
    /// Deserialises the component from the specified hashtable, and apples it to the specified GameObject. 
    /// </summary>
    private static Component DeserialiseComponent(Hashtable hashtable, GameObject gameObject, Transform parent) {
        var typename = hashtable.GetString("_type");
        var type = typeof(Component);
        if (!string.IsNullOrEmpty(typename)) {
            type = Type.GetType(typename);
            if (type == null) {
                return null;
            }
        }

        var component = gameObject.AddComponent(type);
        DeserialiseFields(component, hashtable, parent);
        return component;
    }

    /// <summary>
    /// Deserialise all the fields from the Hashtable and apply them to the object supplied.
    /// </summary>
    private static void DeserialiseFields(object obj, Hashtable hashtable, Transform parent) {
        var fields = obj.GetType().GetFields();
        foreach (var field in fields) {
            if (!field.IsStatic) {
                var value = Deserialise(field.FieldType, hashtable[field.Name], parent);
                field.SetValue(obj, value);
            }
        }
    }

    /// <summary>
    /// Gets the manager.
    /// </summary>
    private static SerialisationManager GetManager() {
        var instance = Singleton<SerialisationManager>.Instance;
        if (!instance) {
            return null;
        }
        return instance;
    }

    /// <summary>
    /// Adds the reference.
    /// </summary>
    private static string AddReference(UnityEngine.Object obj) {
        var manager = GetManager();
        return manager ? manager.AddReference(obj) : string.Empty;
    }

    /// <summary>
    /// Gets the reference.
    /// </summary>
    private static UnityEngine.Object GetReference(string refName) {
        var manager = GetManager();
        return manager ? manager.GetReference(refName) : null;
    }
}
