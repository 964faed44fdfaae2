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

    // Prefabs whose file is named otherwise than the script they hold.
    static readonly (string path, Type script)[] prefabScripts =
    {
        ("Prefabs/UI/Popups/Rulebook", typeof(UIRulebook)),
        ("Prefabs/UI/Popups/CollectionPopup", typeof(UICollectionPopup)),
        ("Prefabs/UI/Popups/CommonDifficultyPopup", typeof(DifficultyPopup)),
        ("Prefabs/UI/Popups/CommonNoticePopup", typeof(NoticePopup)),
        ("Prefabs/UI/Popups/CommonOkCancelPopup", typeof(OkCancelPopup)),
        ("Prefabs/UI/Popups/CommonPurchasePopup", typeof(PurchasePopup)),
        ("Prefabs/UI/Common/UICharacterThumbForArrival", typeof(ArrivalCharacterThumb)),
        ("Prefabs/Effects/DayInfoEffect", typeof(DayInfoMsg)),
        ("Prefabs/Effects/TurnInfoEffect", typeof(TurnInfoMsg)),
        ("Prefabs/Effects/VfxGetFame", typeof(GetFameEffect)),
        ("Prefabs/Effects/VfxTileExpand", typeof(TileExpandEffect)),
        ("Prefabs/Effects/VfxThunderboltOnStage", typeof(CFX_AutoDestructShuriken)),
        ("Prefabs/Effects/VfxFreezingOnStage", typeof(CFX_AutoDestructShuriken)),
        ("Prefabs/Effects/VfxUnitDeathOnStage", typeof(CFX_AutoDestructShuriken)),
        ("Prefabs/Effects/VfxUnitDeath", typeof(CFX_AutoDestructShuriken)),
        ("Prefabs/Models/ModelBase", typeof(Spine.Unity.SkeletonAnimation)),
    };

    // How many entries a prefab's serialized arrays and lists hold where the stand-in's few blank ones don't fit the code.
    static readonly (string path, string field, int count)[] prefabEntries =
    {
        ("Prefabs/UI/Views/TitleView", "TitleView._snsButtons", 7),
        ("Prefabs/UI/Popups/DialoguePortraitPopup", "DialoguePortraitPopup.simpleComments", 1),
        ("Prefabs/UI/Views/InnLobbyView", "UIMGoalStickerList._objLineRanks", 3),
        // Each camp's board: one room space and one facility space, at positions 0 and 1.
        ("Prefabs/UI/Views/InnLobbyView", "InnLobbyTileGroup._arrayRoomTiles", 1),
        ("Prefabs/UI/Views/InnLobbyView", "InnLobbyTileGroup._arrayfacilTiles", 1),
    };

    // Scripts that the prefabs always hold beside another script.
    static readonly (Type script, Type companion)[] companions =
    {
        (typeof(UIBoardTile), typeof(UIKeyNavigationToClick)),
    };

    // The boot scene: the main camera and the Managers object (with its PlayerInput, the sound manager and one
    // font per known language) that lives on across scenes.
    static bool hooked;

    public static Managers Make()
    {
        if (!hooked)
        {
            hooked = true;
            SceneManager.sceneLoaded += (scene, mode) => FillScene(scene.name);
            UnityHost.BlankComponentAdded += component =>
            {
                foreach (var (script, companion) in companions)
                    if (script.IsInstanceOfType(component) && component.GetComponent(companion) == null) component.gameObject.AddComponent(companion);
            };
        }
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
        foreach (var (path, script) in prefabScripts) Resources.Load<GameObject>(path).AddComponent(script);
        foreach (var (path, field, count) in prefabEntries) Entries(path, field, count);
        foreach (var board in Resources.Load<GameObject>("Prefabs/UI/Views/InnLobbyView").GetComponentsInChildren<InnLobbyTileGroup>(true))
            Set(((UIBoardTile[])Get(board, "_arrayfacilTiles"))[0], "_posIndex", 1);
        // The title's social buttons: SetSnsButtons reaches the seventh.
        var title = Resources.Load<GameObject>("Prefabs/UI/Views/TitleView").GetComponent<TitleView>();
        title.titleMenuSet.AddComponent<UIWidget>();
        // The build info label sits in a box of its own, which the title hides by build.
        var demoLabel = (Component)Get(title, "_demoLabel");
        demoLabel.transform.SetParent(UnityHost.AddBlankChild(title.gameObject, "BuildInfo").transform);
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

    // A serialized array or list ("Script.field", a script in the prefab's tree), given the entries that the prefab
    // lists: blank children, or their components.
    static void Entries(string prefab, string scriptField, int count)
    {
        var names = scriptField.Split('.');
        foreach (var script in Resources.Load<GameObject>(prefab).GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (script.GetType().Name != names[0]) continue;
            var info = Field(script.GetType(), names[1]);
            var type = info.FieldType;
            var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            var list = type.IsArray ? Array.CreateInstance(element, count) : (System.Collections.IList)Activator.CreateInstance(type);
            for (int i = 0; i < count; i++)
            {
                var child = UnityHost.AddBlankChild(script.gameObject, names[1] + i);
                object entry = element == typeof(GameObject) ? child : element == typeof(Transform) ? child.transform : child.AddComponent(element);
                if (type.IsArray) list[i] = entry; else list.Add(entry);
            }
            info.SetValue(script, list);
        }
    }

    static object Get(object target, string field) => Field(target.GetType(), field).GetValue(target);

    static void Set(object target, string field, object value) => Field(target.GetType(), field).SetValue(target, value);

    static FieldInfo Field(Type type, string name) => type == null ? null :
        type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) ?? Field(type.BaseType, name);
}
