using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lookups that log an error naming the object when they find nothing (and then return null),
/// the mouse hit test used by buttons, and sprite changes by sprite-set enum.
/// </summary>
public static class Utils {

    /// <summary>
    /// True when the mouse is inside the object's enabled BoxCollider2D.
    /// </summary>
    public static bool CheckHitThisCollider(this Component component) {
        if (component == null) {
            Debug.LogError("CheckHitThisCollider: no object");
            return false;
        }
        var collider = component.GetComponent<BoxCollider2D>();
        if (collider == null) {
            Debug.LogError(string.Format("CheckHitThisCollider: no BoxCollider2D on object {0}", component.name));
            return false;
        }
        var camera = Camera.main;
        if (camera == null) {
            Debug.LogError("CheckHitThisCollider: no main camera");
            return false;
        }
        Vector3 point = camera.ScreenToWorldPoint(Input.mousePosition);
        return collider.enabled && collider.OverlapPoint(new Vector2(point.x, point.y));
    }

    public static T GetComponentChecked<T>(this Component component) where T : Component {
        return GetComponentChecked<T>(component == null ? null : component.gameObject);
    }

    public static T GetComponentChecked<T>(this GameObject gameObject) where T : Component {
        if (gameObject == null) {
            Debug.LogError(string.Format("GetComponentChecked: no object to look for {0} on", typeof(T).Name));
            return null;
        }
        var result = gameObject.GetComponent<T>();
        if (result == null) {
            Debug.LogError(string.Format("Component {0} not found on object {1}", typeof(T).Name, gameObject.name));
            return null;
        }
        return result;
    }

    /// <summary>
    /// The component T on the child at childName (a path relative to the component's transform).
    /// </summary>
    public static T GetComponentInChildChecked<T>(this Component component, string childName) where T : Component {
        var child = FindChildChecked(component, childName);
        if (child == null)
            return null;
        return GetComponentChecked<T>(child);
    }

    /// <summary>
    /// The child at name (a path relative to the component's transform), or null with an error.
    /// </summary>
    public static Transform FindChildChecked(this Component component, string name) {
        if (component == null) {
            Debug.LogError(string.Format("FindChildChecked: no object to look for child {0} in", name));
            return null;
        }
        var child = component.transform.Find(name);
        if (child == null) {
            Debug.LogError(string.Format("Child {0} not found in object {1}", name, component.name));
            return null;
        }
        return child;
    }

    /// <summary>
    /// The components of the object that are (or implement) T.
    /// </summary>
    public static IEnumerable<T> GetInterfaces<T>(this GameObject gameObject) where T : class {
        var result = new List<T>();
        if (gameObject == null)
            return result;
        AddInterfaces(gameObject, result);
        return result;
    }

    /// <summary>
    /// The components that are (or implement) T on the object and all its descendants, inactive
    /// ones included, parents before children.
    /// </summary>
    public static IEnumerable<T> GetChildInterfaces<T>(this GameObject gameObject) where T : class {
        var result = new List<T>();
        if (gameObject == null)
            return result;
        AddChildInterfaces(gameObject.transform, result);
        return result;
    }

    private static void AddChildInterfaces<T>(Transform transform, List<T> result) where T : class {
        AddInterfaces(transform.gameObject, result);
        for (int i = 0; i < transform.childCount; i++)
            AddChildInterfaces(transform.GetChild(i), result);
    }

    private static void AddInterfaces<T>(GameObject gameObject, List<T> result) where T : class {
        foreach (var component in gameObject.GetComponents<Component>()) {
            var item = component as T;
            if (item != null)
                result.Add(item);
        }
    }

    /// <summary>
    /// Sets the renderer's sprite to the one named after value, taken from the Sprites set of
    /// value's enum type: on the renderer's object or a parent, else the first in the scene.
    /// </summary>
    public static void ChangeSprite<TEnum>(this SpriteRenderer spriteRenderer, TEnum value) where TEnum : struct {
        if (spriteRenderer == null) {
            Debug.LogError(string.Format("ChangeSprite: no SpriteRenderer for {0}", value));
            return;
        }
        var holder = FindSprites<TEnum>(spriteRenderer);
        if (holder == null) {
            Debug.LogError(string.Format("No sprite set for {0} found for object {1}", typeof(TEnum).Name, spriteRenderer.name));
            return;
        }
        var sprite = holder.GetSprite(value);
        if (sprite == null) {
            Debug.LogError(string.Format("Sprite {0} not found in {1} for object {2}", value, holder.name, spriteRenderer.name));
            return;
        }
        spriteRenderer.sprite = sprite;
    }

    private static Sprites<TEnum> FindSprites<TEnum>(Component component) where TEnum : struct {
        for (var t = component.transform; t != null; t = t.parent) {
            var holder = t.GetComponent<Sprites<TEnum>>();
            if (holder != null)
                return holder;
        }
        var found = Object.FindObjectsOfType(typeof(Sprites<TEnum>));
        if (found != null && found.Length > 0)
            return found[0] as Sprites<TEnum>;
        return null;
    }
}
