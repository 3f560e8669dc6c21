/*
 * Register hands Engine a builder for each scene name. Builders assemble objects from small
 * helpers. Root makes an inactive top object, Add and AddChild hang a component on a new child,
 * and Prefab marks an inactive template for a pool. Fill uses reflection to create what the public
 * fields still lack. Fields set by hand before Fill are kept, so each builder wires its special
 * parts first, fills the rest and ends with Activate.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The scenes, built in code instead of engine files: a builder creates its root components on inactive
/// objects, fills every empty public GameObject or component field with a new child object named after
/// the field, sets the scene's data and then activates the roots. Popups start inactive.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("SceneSplash", () => Activate(Root<SceneSplash>()));
        Engine.RegisterScene("SceneManager", BuildManager);
        Engine.RegisterScene("SceneTitle", () => Activate(Root<SceneTitle>()));
        Engine.RegisterScene("SceneLobby", BuildLobby);
        Engine.RegisterScene("SceneGame", BuildGame);
        Engine.RegisterScene("SceneBoss", BuildBoss);
    }

    static void BuildManager()
    {
        GameObject go = new GameObject("SceneManager");
        go.SetActive(false);
        foreach (Type type in new[] { typeof(KiwiManager), typeof(KiwiCommon), typeof(Kiwi_WWW), typeof(KiwiAOS),
            typeof(KiwiAOS_Admob), typeof(KiwiAOS_GooglePlay), typeof(KiwiAOS_Purchase) })
            Fill(go.AddComponent(type), 0);
        Add<LoadingUI>(go.transform, "LoadingUI");
        Add<EffectManager>(go.transform, "EffectManager");
        go.SetActive(true);
    }

    static void BuildLobby()
    {
        SceneLobby scene = Root<SceneLobby>();
        // The lobby is built unfilled so menuBoss can be wired by hand first. The Fill below skips
        // that field because it is no longer null.
        LobbyManager lobby = Root<LobbyManager>(false);
        MenuBoss menuBoss = Add<MenuBoss>(lobby.transform, "menuBoss", false);
        menuBoss.anim_new_boss = Add<Animation>(menuBoss.transform, "anim_new_boss", false);
        // The listener sits on the same object as the Animation, so its events, which call
        // OnAnimationEvent, reach it with ChangeBoss at 1 s and ShowUI at 2 s.
        menuBoss.animEvent = menuBoss.anim_new_boss.gameObject.AddComponent<AnimationEventListener>();
        menuBoss.anim_new_boss.events.Add(new AnimationEvent { time = 1f, functionName = "OnAnimationEvent", stringParameter = "ChangeBoss" });
        menuBoss.anim_new_boss.events.Add(new AnimationEvent { time = 2f, functionName = "OnAnimationEvent", stringParameter = "ShowUI" });
        // The battle button belongs to the boss on show, so the ending hides it.
        menuBoss.goBoss = Child(menuBoss.transform, "goBoss");
        menuBoss.btn_battle = Child(menuBoss.goBoss.transform, "btn_battle");
        // Depth 1 is used because menuBoss already sits one level below the lobby root.
        Fill(menuBoss, 1);
        lobby.menuBoss = menuBoss;
        Fill(lobby, 0);
        // The lines from here on need Fill(lobby) to have created menuLobby, popupUpgradeEquipment
        // and popupShop.
        Add<WeaponInfo>(lobby.menuLobby.transform, "WeaponInfo");
        Add<UpgradeSpeed>(lobby.popupUpgradeEquipment.transform, "UpgradeSpeed");
        // This makes nine shop items numbered 0 to 7 and 9; none is numbered 8.
        foreach (int itemNo in new[] { 0, 1, 2, 3, 4, 5, 6, 7, 9 })
        {
            ShopItem item = Add<ShopItem>(lobby.popupShop.transform, "item" + itemNo);
            item.itemNo = itemNo;
            lobby.popupShop.itemList.Add(item);
        }
        Activate(scene, lobby);
    }

    static void BuildGame()
    {
        SceneGame scene = Root<SceneGame>();
        GameManager manager = Root<GameManager>(false);
        // The item manager is set before Fill so the hand-built one is kept.
        manager.itemManager = ItemManager<GameItemManager>(manager);
        Fill(manager, 0);
        Activate(scene, manager, GemEffect());
    }

    static void BuildBoss()
    {
        // The boss scene reuses SceneGame as its scene component, paired with BossManager.
        SceneGame scene = Root<SceneGame>();
        BossManager manager = Root<BossManager>(false);
        manager.itemManager = ItemManager<BossItemManager>(manager);
        Fill(manager, 0);
        HealUI heal = Root<HealUI>(false);
        heal.pool = Add<PoolManager>(heal.transform, "pool", false);
        // The heal item template gets an Animation that plays by itself and sends End at 1 s to
        // its AnimationEventListener.
        HealItem item = Prefab<HealItem>(heal.pool);
        Animation anim = item.gameObject.AddComponent<Animation>();
        anim.playAutomatically = true;
        anim.events.Add(new AnimationEvent { time = 1f, functionName = "OnAnimationEvent", stringParameter = "End" });
        item.animEvent = item.gameObject.AddComponent<AnimationEventListener>();
        Fill(item, 0);
        Activate(scene, manager, GemEffect(), heal);
    }

    static T ItemManager<T>(Component parent) where T : GameItemManagerBase
    {
        T items = Add<T>(parent.transform, "itemManager", false);
        items.pool = Add<PoolManager>(items.transform, "pool", false);
        GameItem item = Prefab<GameItem>(items.pool);
        Fill(item, 0);
        // Each kind shows as a sprite named after it: normal, critical, sleep, poison, gem, posion.
        foreach (GameObject icon in new[] { item.goNormal, item.goCritical, item.goSleep, item.goPoison, item.goGem, item.goPosion })
        {
            UISprite sprite = icon.AddComponent<UISprite>();
            // The sprite name drops the first two letters of the field-named child and lowercases
            // the rest: goCritical gives critical and goPosion gives posion. The icons exist
            // because Fill(item) ran just above.
            sprite.spriteName = icon.name.Substring(2).ToLowerInvariant();
            item.iconList.Add(sprite);
        }
        // Fill runs after pool is set, so it keeps the pool and adds only what is still empty,
        // such as the player and target objects.
        Fill(items, 0);
        return items;
    }

    static GemEffect GemEffect()
    {
        GemEffect gem = Root<GemEffect>(false);
        gem.pool = Add<PoolManager>(gem.transform, "pool", false);
        gem.pool.prefab = Child(gem.pool.transform, "Gem");
        // A plain inactive child with no component serves as the gem template.
        gem.pool.prefab.SetActive(false);
        return gem;
    }

    /// <summary>An inactive object under the pool that the pool copies.</summary>
    static T Prefab<T>(PoolManager pool) where T : Component
    {
        T item = Add<T>(pool.transform, typeof(T).Name, false);
        // Add leaves the new child active unless it is a popup, so the template is switched off
        // here.
        item.gameObject.SetActive(false);
        pool.prefab = item.gameObject;
        return item;
    }

    static T Root<T>(bool fill = true) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        if (fill) Fill(component, 0);
        return component;
    }

    static T Add<T>(Transform parent, string name, bool fill = true) where T : Component
    {
        return (T)AddChild(parent, name, typeof(T), fill, 0);
    }

    static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local position, rotation and scale as created instead of
        // preserving a world placement.
        go.transform.SetParent(parent, false);
        return go;
    }

    static Component AddChild(Transform parent, string name, Type type, bool fill, int depth)
    {
        GameObject go = Child(parent, name);
        Component component = go.AddComponent(type);
        if (fill) Fill(component, depth + 1);
        // Popups are filled first and then hidden, so their contents exist but stay off until
        // opened.
        if (component is APopup) go.SetActive(false);
        return component;
    }

    static void Fill(Component component, int depth)
    {
        // Add starts at depth 0 and each nested field goes one level deeper, so at most nine
        // levels are filled. A component reached at depth 9 keeps its fields empty. The limit ends
        // chains of fields that would otherwise nest without end.
        if (depth > 8) return;
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // Non-null Unity objects are kept. A destroyed one compares equal to null under
            // Unity's rule and is replaced. Fields of other types, such as lists and delegates,
            // fall through both tests below and are left untouched.
            if (f.GetValue(component) is UnityEngine.Object value && value != null) continue;
            // A GameObject field gets a bare child named after it. A concrete Component field
            // other than Transform gets a child carrying that component, itself filled one level
            // deeper. Abstract types are skipped since they cannot be added.
            if (f.FieldType == typeof(GameObject))
                f.SetValue(component, Child(component.transform, f.Name));
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && f.FieldType != typeof(Transform))
                f.SetValue(component, AddChild(component.transform, f.Name, f.FieldType, true, depth));
        }
    }

    static void Activate(params Component[] roots)
    {
        // Only the roots are switched on here. Popups and templates that were deactivated during
        // building stay off.
        foreach (Component root in roots) root.gameObject.SetActive(true);
    }
}
