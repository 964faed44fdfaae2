// The scenes and prefabs' contents that Unity would load from the game's scene and prefab files, which are
// not written here: the objects each scene holds at its root, and the few prefab contents that the game's
// code relies on beyond blank art (how many entries a serialized array has, which script a prefab holds).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public static class BootScene
{
    // The root objects of each scene, by scene name; every scene has the view, popup, field and room layers.
    static readonly Dictionary<string, Type[]> sceneObjects = new Dictionary<string, Type[]>
    {
    };

    // The boot scene: the main camera and the Managers object (with its PlayerInput, the sound manager and one
    // font per known language) that lives on across scenes.
    public static Managers Make()
    {
        SceneManager.sceneLoaded += (scene, mode) => FillScene(scene.name);
        PreparePrefabs();
        FillScene("Boot");
        var managers = UnityHost.AddSceneObject<Managers>("Managers");
        managers.gameObject.AddComponent<PlayerInput>();
        managers.gameObject.AddComponent<SoundManager>();
        foreach (var field in new[] { "_ttfTitleFonts", "_ttfFonts" })
        {
            var fonts = new List<Font>();
            foreach (var language in Localization.knownLanguages) fonts.Add(new Font { name = language });
            Set(managers, field, fonts);
        }
        return managers;
    }

    static void FillScene(string name)
    {
        UnityHost.AddSceneObject<Camera>("Main Camera").gameObject.tag = "MainCamera";
        foreach (var layer in new[] { typeof(ViewLayer), typeof(PopupLayer), typeof(FieldLayer), typeof(RoomLayer) })
            UnityHost.AddSceneObject(layer);
        if (sceneObjects.TryGetValue(name, out var types))
            foreach (var type in types) UnityHost.AddSceneObject(type);
    }

    static void PreparePrefabs()
    {
        // The title's social buttons: SetSnsButtons reaches the seventh.
        var title = Resources.Load<GameObject>("Prefabs/UI/Views/TitleView").GetComponent<TitleView>();
        Set(title, "_snsButtons", Blanks(title.transform, 7));
        title.titleMenuSet.AddComponent<UIWidget>();
        // The build info label sits in a box of its own, which the title hides by build.
        var demoLabel = (Component)Get(title, "_demoLabel");
        demoLabel.transform.SetParent(Blanks(title.transform, 1)[0].transform);
        foreach (var entry in new[] { "_newGame", "_loadGame", "_continueGame" })
            ((Component)Get(title, entry)).gameObject.AddComponent<UIButtonTitleMenu>();
        for (var view = ViewType.Theme01PrologueView; view <= ViewType.Theme12PrologueView; view++) OneHub(view.ToString());
    }

    // A prologue of one hub: blank art has no cuts to chain.
    static void OneHub(string view)
    {
        var prologue = Resources.Load<GameObject>("Prefabs/UI/Views/" + view).GetComponent<MonoBehaviour>();
        Set(Get(prologue, "_startPoint"), "_next", null);
    }

    static GameObject[] Blanks(Transform parent, int count)
    {
        var objects = new GameObject[count];
        for (int i = 0; i < count; i++) { objects[i] = new GameObject("Blank" + i); objects[i].transform.SetParent(parent); }
        return objects;
    }

    static object Get(object target, string field) => Field(target.GetType(), field).GetValue(target);

    static void Set(object target, string field, object value) => Field(target.GetType(), field).SetValue(target, value);

    static FieldInfo Field(Type type, string name) =>
        type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) ?? Field(type.BaseType, name);
}
