/*
 * Helpers that assemble scene content from plain GameObjects for the tests: filling a script's
 * public engine-typed fields, adding named children, creating inactive windows, registering icon
 * sets and reading private fields by reflection.
 */
using System.Linq;
using System.Reflection;
using GA;
using UnityEngine;

// Builds what a scene would hold for a screen: each empty engine field of a script gets an object
// of its own, a child of the script's object; icons are named placeholder sprites.
public static class Scene
{
    public static T Fill<T>(T script) where T : Component
    {
        foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Only public instance fields whose type comes from the assembly defining GameObject
            // are candidates; fields that already hold an object keep it, and non-component types
            // such as Sprite are skipped.
            bool engine = field.FieldType.Assembly == typeof(GameObject).Assembly;
            if (!engine || field.GetValue(script) as Object != null) continue;
            if (field.FieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(field.FieldType)) continue;

            var child = new GameObject(field.Name);
            child.transform.SetParent(script.transform);
            // A GameObject field gets the child itself and a Transform-typed field gets the
            // child's existing transform, since every GameObject already has one; any other
            // component type is added to the child.
            if (field.FieldType == typeof(GameObject)) field.SetValue(script, child);
            else if (typeof(Transform).IsAssignableFrom(field.FieldType)) field.SetValue(script, child.transform);
            else field.SetValue(script, child.AddComponent(field.FieldType));
        }
        return script;
    }

    public static T Add<T>(Component parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child.AddComponent<T>();
    }

    public static void Windows(params string[] names)
    {
        foreach (var name in names)
        {
            var window = new GameObject(name);
            // Each window starts inactive and carries a UI element named after it.
            window.SetActive(false);
            window.AddComponent<DoozyUI.UIElement>().elementName = name;
        }
    }

    public static IconResource Icons(params string[] names)
    {
        var icons = new IconResource();
        // Each item's name and type both equal the given name, and its three sprites are named
        // name, name_button and name_disabled.
        icons.iconResourceList = names.Select(name => new IconResource.Item
        {
            name = name, type = name,
            image = new Sprite { name = name }, buttonSprite = new Sprite { name = name + "_button" }, disabledImage = new Sprite { name = name + "_disabled" }
        }).ToList();
        new GameObject("IconResourceContainer").AddComponent<IconResourceContainer>().resources = new[] { icons };
        return icons;
    }

    public static T Private<T>(object target, string name)
    {
        // Only fields visible on the runtime type are searched, so a private field declared on a
        // base class is not found, and a missing name ends in a NullReferenceException.
        return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }
}
