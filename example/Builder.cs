using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes scene objects in code, as the editor's scene and prefabs would hold them.
/// </summary>
public static class Builder
{
    // Array fields the scene fills with a given length; other arrays of objects get three.
    static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>
    {
        ["commentSprites"] = 4, ["skinsSprites"] = 14, ["skinsImgs"] = 14, ["bgSprites"] = 5, ["channelPromos"] = 1
    };

    public static GameObject Child(Transform parent, string name, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static GameObject Child(Transform parent, string name, Vector2 position, params Type[] types)
    {
        GameObject go = Child(parent, name, types);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Adds T to go and gives every unset public field of an object type, not hidden from the Inspector, a new object: a child holding a
    /// component of that type (game components are filled the same way), a sprite, or an array of them.
    /// Game components are shared by type, so every panel exists once.
    /// </summary>
    public static T Fill<T>(GameObject go, Dictionary<Type, Component> shared) where T : Component
    {
        return (T)Fill(go, typeof(T), shared);
    }

    static Component Fill(GameObject go, Type type, Dictionary<Type, Component> shared)
    {
        Component component = go.GetComponent(type) ?? go.AddComponent(type);
        shared[type] = component;
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsDefined(typeof(HideInInspector))))
        {
            object value = field.GetValue(component);
            if (value == null || (value is UnityEngine.Object obj && obj == null))
            {
                field.SetValue(component, Make(go.transform, field.Name, field.FieldType, shared));
            }
        }
        return component;
    }

    static object Make(Transform parent, string name, Type type, Dictionary<Type, Component> shared)
    {
        if (type.IsArray)
        {
            Type element = type.GetElementType();
            if (!typeof(UnityEngine.Object).IsAssignableFrom(element))
            {
                return null;
            }
            Array array = Array.CreateInstance(element, ArraySizes.TryGetValue(name, out int size) ? size : 3);
            for (int i = 0; i < array.Length; i++)
            {
                array.SetValue(Make(parent, name + i, element, shared), i);
            }
            return array;
        }
        if (type == typeof(Sprite) || type == typeof(Material))
        {
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        if (type == typeof(GameObject))
        {
            return Child(parent, name, typeof(RectTransform), typeof(Image));
        }
        if (!typeof(Component).IsAssignableFrom(type))
        {
            return null;
        }
        if (shared.TryGetValue(type, out Component existing))
        {
            return existing;
        }
        GameObject go = Child(parent, name, typeof(RectTransform));
        if (type == typeof(Transform) || type == typeof(RectTransform))
        {
            return go.transform;
        }
        if (type == typeof(Button))
        {
            go.AddComponent<Image>();
        }
        if (type == typeof(Text))
        {
            Child(go.transform, "effect", typeof(ParticleSystem));
        }
        if (type.Assembly == typeof(MrGameController).Assembly)
        {
            return Fill(go, type, shared);
        }
        return go.AddComponent(type);
    }

    public static Button AddButton(Transform parent, string name, Action onClick)
    {
        Button button = Child(parent, name, typeof(RectTransform), typeof(Image)).AddComponent<Button>();
        button.onClick.AddListener(() => onClick());
        return button;
    }

    public static string PathOf(GameObject go)
    {
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }

    /// <summary>
    /// The first active object whose path ends with the given name or path, e.g. "closeBtn" or "mrNorListPanel/closeBtn".
    /// </summary>
    public static GameObject Find(string name, Func<GameObject, bool> accept = null)
    {
        return EngineHost.GameObjects.FirstOrDefault(go => go.activeInHierarchy && (PathOf(go) == name || PathOf(go).EndsWith("/" + name)) && (accept == null || accept(go)));
    }
}
