// Stand-in for the Unity engine, not Unity itself: game objects, their components and transforms, as plain values.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Only null converts to false here, unlike Unity, where a destroyed object also does.
    /// </summary>
    public static implicit operator bool(Object obj)
    {
        return obj != null;
    }
}

public class Component : Object
{
    public GameObject gameObject;

    public Transform transform
    {
        get { return this.gameObject.transform; }
    }

    public Collider collider
    {
        get { return this.GetComponent<Collider>(); }
    }

    public T GetComponent<T>() where T : Component
    {
        return this.gameObject.GetComponent<T>();
    }

    public Component[] GetComponentsInChildren(Type type)
    {
        var found = this.gameObject.components.FindAll(type.IsInstanceOfType);
        foreach (Transform child in this.transform.children)
        {
            found.AddRange(child.GetComponentsInChildren(type));
        }
        return found.ToArray();
    }
}

public class MonoBehaviour : Component
{
}

public class RequireComponent : Attribute
{
    public readonly Type type;

    public RequireComponent(Type type)
    {
        this.type = type;
    }
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();

    public readonly Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        this.transform = this.AddComponent<Transform>();
    }

    public T AddComponent<T>() where T : Component
    {
        return (T)this.Add(typeof(T));
    }

    public T GetComponent<T>() where T : Component
    {
        return (T)this.components.Find(component => component is T);
    }

    private Component Add(Type type)
    {
        foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
        {
            if (!this.components.Exists(required.type.IsInstanceOfType))
            {
                this.Add(required.type);
            }
        }
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        this.components.Add(component);
        return component;
    }
}

public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();

    public Vector3 position;

    public Quaternion rotation = Quaternion.identity;

    public Quaternion localRotation = Quaternion.identity;

    /// <summary>
    /// This is a setter only. It just appends to the new parent's children, never leaves the old
    /// parent and throws on null, where Unity would detach the transform.
    /// </summary>
    public Transform parent
    {
        set { value.children.Add(this); }
    }

    public Vector3 TransformDirection(Vector3 direction)
    {
        return this.rotation * direction;
    }
}
