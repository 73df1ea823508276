// Example host: stands in for Unity's player and the game's scene: builds the objects and components that the scripts' serialized fields name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// There are no scene files: the scene is made here. Serialized fields are filled by reflection with
// objects named "Component.field" ("GameView.revivePanel.yesBtnObj", "IapManager.itemBtnList[4]");
// the structure the code reads (children, names, colliders, prefabs) is added by hand.
public class Scene {
    /// <summary>
    /// With an orthographic size of 5, the camera sees 10 world units from the bottom of the screen
    /// to the top.
    /// </summary>
    const float orthoSize = 5f;
    /// <summary>
    /// Host also gives Screen this size, so canvas units and screen pixels match.
    /// </summary>
    public static readonly Vector2 reference = new Vector2(1125, 2436);
    // World units per canvas unit: the canvases render through the orthographic camera.
    static readonly float canvasScale = 2f * orthoSize / reference.y;

    // Collider sizes in canvas units. The fruit's edge is 173 x targetSize from its centre and a
    // knife's tip 178 above its pivot (GameModel places stuck knives 178 + 173 x size out).
    const float fruitRadius = 173f, tipOffset = 178f, tipRadius = 10f, bodyRadius = 36f, riskyRadius = 60f, coinRadius = 14f;

    /// <summary>
    /// Host reads tapZone and tapPanel for its tap and drag commands, and uses events to build its
    /// pointer data.
    /// </summary>
    public GameObject tapZone, tapPanel;
    public EventSystem events;
    /// <summary>
    /// These roots are kept so that Activate can switch them on in its own order.
    /// </summary>
    GameObject gameMgr, gameScene, eventSystem;
    /// <summary>
    /// Maps each name to the one object made for it. Obj returns an existing entry, and Make goes
    /// through Obj, so an object built by hand under a field's name is the one that Fill puts in
    /// that field.
    /// </summary>
    readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
    /// <summary>
    /// An inactive root: templates and prefabs placed under it stay inactive in the hierarchy.
    /// </summary>
    Transform templates;
    Canvas wallCanvas, rotateCanvas, mainCanvas, baseSecondCanvas, topCanvas, storeCanvas, homeCanvas;

    // List sizes: what the code indexes.
    static readonly Dictionary<string, int> counts = new Dictionary<string, int> {
        ["GameView.targetSetList"] = 14, ["GameView.wallSetList"] = 15, ["GameView.stickerArray"] = 4,
        ["GameView.stickerArray[].Item"] = 5, ["GameView.shareGroup.coinList"] = 3, ["GameView.revivePanel.mask"] = 9,
        ["GameView.videoCoinPanel.coinList"] = 10, ["GameView.totalLeftKnifeImageList"] = 10,
        ["StoreView.storeTab"] = 3, ["StoreView.wallItemSetList"] = 15, ["StoreView.wormList"] = 6,
        ["IapManager.itemBtnList"] = 6, ["IapManager.itemTextList"] = 4, ["IapManager.videoItemList"] = 4,
    };

    // Objects that the scene holds hidden until the code shows them.
    static readonly HashSet<string> hidden = new HashSet<string> {
        "GameView.successEffectGroup", "GameView.blackBg", "GameView.warningTextObj", "GameView.handGroup",
        "GameView.playerGroup", "GameView.playerGroup_HandShadow", "GameView.shareGroup.panel", "GameView.attemptGroup",
        "GameView.introGroup.self", "GameView.successBgGroup.obj0", "GameView.successBgGroup.obj1",
        "GameView.tutorialGroup.self", "GameView.tutorialGroup.effectObj", "GameView.menuGroup.self", "GameView.menuGroup.dialog",
        "GameView.revivePanel.self", "GameView.revivePanel.noBtnObj", "GameView.videoCoinPanel.self",
        "GameView.wormDialogPanel.self", "GameView.creditsPanel", "GameView.secondChanceObj", "GameView.darkModeMask",
        "GameView.nextFruitBtn", "GameView.nextFruitBtnMask", "GameView.totalLeftKnifeImageGroup", "GameView.skipGroup.self",
        "GameView.bossBg", "GameView.bossRewardGroup", "GameView.stageNumScrollPanel", "GameView.bossRibbon.group",
        "GameView.storeBtnTutorialMask", "GameView.storeBtnLight", "GameView.timerText",
        "GiftMgr.self", "GiftMgr.bg", "GiftMgr.btnObj", "GiftMgr.closeBtnObj", "GiftMgr.giftLight", "GiftMgr.giftMask",
        "GiftMgr.gift", "GiftMgr.tutorialGroup", "IapManager.group",
        "StoreView.newTag", "StoreView.newTagShadow", "StoreView.wormFreeCoinBtn", "StoreView.btnNotice",
        "StoreView.reminder.groupObj", "StoreView.newItemAnime.groupObj", "StoreView.topGroup", "Menu.panel",
    };

    // GameObject fields whose object shows a text.
    static readonly HashSet<string> texts = new HashSet<string> {
        "tapHint", "closeObj", "leftCount", "secondChanceObj", "stageNumber", "attemptCountNumber", "titleObj", "videoItemList",
    };

    /// <summary>
    /// The order of steps matters. Groups creates the group instances, the Build methods make named
    /// objects by hand, and Fill makes whatever is still missing. AfterFill and Wire need the
    /// filled fields. The null sweep and the prefab registration come last.
    /// </summary>
    public void Build() {
        templates = Root("Templates", false).transform;
        var cam = Root("Main Camera", true);
        // The tag lets Camera.main find this camera, which Host's ScreenPoint uses.
        cam.tag = "MainCamera";
        // The camera sits at z = -10, in front of the canvases at z = 0.
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().orthographicSize = orthoSize;

        BuildGameMgr();
        // The event system's root starts inactive; Activate switches it on right after GameMgr.
        eventSystem = Root("EventSystem", false);
        events = eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<DragCorrector>();

        // Each canvas is an inactive root. Activate switches on all but the store and home
        // canvases.
        wallCanvas = MakeCanvas("Wall Canvas");
        rotateCanvas = MakeCanvas("Rotate Canvas");
        mainCanvas = MakeCanvas("Main Canvas");
        baseSecondCanvas = MakeCanvas("Base Second Canvas");
        storeCanvas = MakeCanvas("Store Canvas");
        homeCanvas = MakeCanvas("Home Canvas");
        topCanvas = MakeCanvas("Top Canvas");
        homeCanvas.gameObject.SetActive(false);

        // Every game component of the scene shares this root. It stays inactive, so in Unity none
        // of them awakes before Activate.
        gameScene = Root("Game Scene", false);
        // Because these components share one object, a field of one of these types is filled by
        // Make with the component already here, not with a new object.
        var scene = gameScene.AddComponent<GameScene>();
        var view = gameScene.AddComponent<GameView>();
        var model = gameScene.AddComponent<GameModel>();
        var ctrl = gameScene.AddComponent<GameController>();
        gameScene.AddComponent<MainGame>();
        var iap = gameScene.AddComponent<IapManager>();
        var gift = gameScene.AddComponent<GiftMgr>();
        scene.wallCanvas = wallCanvas;
        scene.RotateCanvas = rotateCanvas;
        scene.MainCanvas = mainCanvas;
        scene.BaseSecondCanvas = baseSecondCanvas;
        scene.StoreCanvas = storeCanvas;
        scene.HomeCanvas = homeCanvas;
        scene.TopCanvas = topCanvas;

        // The store's three components live on the store canvas's own object.
        var storeView = storeCanvas.gameObject.AddComponent<StoreView>();
        var storeModel = storeCanvas.gameObject.AddComponent<StoreModel>();
        var storeCtrl = storeCanvas.gameObject.AddComponent<StoreController>();
        var home = homeCanvas.gameObject.AddComponent<HomeScene>();
        // Not in the hidden set, so the menu object is active, though its canvas is still off.
        var menuObj = Obj("Menu", topCanvas.transform);
        var menu = menuObj.AddComponent<Menu>();

        // Groups must run before the Build methods, which write into group fields such as
        // view.menuGroup.
        foreach (Component c in new Component[] { view, storeView, iap, gift }) Groups(c);
        BuildPlay(view);
        BuildStore(storeView);
        BuildPanels(view, iap, gift);
        BuildHome(home);
        // Each Fill gives its own parent to the objects it still has to make. Names already in
        // made keep the place they were built in.
        Fill(view, "GameView", mainCanvas.transform);
        Fill(ctrl, "GameController", mainCanvas.transform);
        Fill(iap, "IapManager", made["IapManager.panel"].transform);
        Fill(gift, "GiftMgr", made["GiftMgr.self"].transform);
        Fill(storeView, "StoreView", made["Store Items"].transform);
        Fill(storeModel, "StoreModel", made["Store Items"].transform);
        Fill(storeCtrl, "StoreController", made["Store Items"].transform);
        Fill(home, "HomeScene", homeCanvas.transform);
        // The menu's panel must exist before Fill(menu) can use it as a parent. "Menu.panel" is in
        // the hidden set, so it starts inactive.
        Obj("Menu.panel", menuObj.transform);
        Fill(menu, "Menu", made["Menu.panel"].transform);
        AfterFill(view, storeView, iap, gift);
        // Wiring comes after every Fill, since it needs the filled button objects.
        Wire(ctrl, menu, storeCtrl, iap, gift, home, view, storeView);
        // The prefabs sit under templates, so the null sweep below reaches their components as
        // well. They are registered only after it.
        var prefabs = MakePrefabs();
        // Unity's serializer leaves no serialized list, group or string null.
        foreach (GameObject go in Player.allObjects)
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                if (mb.GetType().Namespace == null) Serialized(mb, 0);
        // Each prefab is registered under its Resources path, such as "Prefabs/Coin".
        foreach (var p in prefabs) Resources.Register(p.Key, p.Value);
    }

    // Starts the scene as Unity's player would: GameMgr's Awake first, then the game's scene, which
    // decides on the store canvas and opens the home canvas itself; the menu's canvas last.
    public void Activate() {
        // GameMgr comes first, then the event system and the four play canvases, then the game's
        // scene, and the top canvas last. The store and home canvases stay off here.
        gameMgr.SetActive(true);
        eventSystem.SetActive(true);
        foreach (Canvas c in new[] { wallCanvas, rotateCanvas, mainCanvas, baseSecondCanvas })
            c.gameObject.SetActive(true);
        gameScene.SetActive(true);
        topCanvas.gameObject.SetActive(true);
    }

    #region Building blocks

    /// <summary>
    /// A root object without a RectTransform, used for the camera, the managers and the canvases.
    /// </summary>
    GameObject Root(string name, bool active) {
        var go = new GameObject(name);
        go.SetActive(active);
        return go;
    }

    // A UI object under parent, made once a name (later asks get the same object).
    GameObject Obj(string name, Transform parent, bool? active = null) {
        // A name already made returns its object unchanged: no new parent and no change to its
        // active state. The active argument only counts the first time.
        if (made.TryGetValue(name, out GameObject old)) return old;
        GameObject go = New(name, parent);
        // An explicit true or false overrides the hidden set; with null, only the names in the
        // hidden set start inactive.
        go.SetActive(active ?? !hidden.Contains(name));
        made[name] = go;
        return go;
    }

    /// <summary>
    /// Always makes a new object with a RectTransform and never records it in made, so later asks
    /// for the same name do not find it.
    /// </summary>
    static GameObject New(string name, Transform parent, params Type[] comps) {
        // With worldPositionStays false the child keeps its local values under the scaled canvas.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in comps) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Gets the component if it is there, and adds it otherwise, so repeated calls never add a
    /// second one.
    /// </summary>
    static T Comp<T>(GameObject go) where T : Component {
        T c = go.GetComponent<T>();
        return c != null ? c : go.AddComponent<T>();
    }

    /// <summary>
    /// An existing non-empty text is kept and the default only fills an empty one: AddText(go, "0")
    /// on a text that reads "Play" leaves "Play".
    /// </summary>
    static Text AddText(GameObject go, string text = "") {
        Text t = Comp<Text>(go);
        if (string.IsNullOrEmpty(t.text)) t.text = text;
        return t;
    }

    /// <summary>
    /// The RectTransform has to be added by hand, since Root makes a plain object; the cast to
    /// RectTransform below needs it.
    /// </summary>
    Canvas MakeCanvas(string name) {
        GameObject go = Root(name, false);
        go.AddComponent<RectTransform>();
        // The scale is 2 x 5 / 2436 ≈ 0.0041, so the canvas's 2436 units of height span exactly
        // the camera's 10 world units.
        go.transform.localScale = new Vector3(canvasScale, canvasScale, canvasScale);
        var canvas = go.AddComponent<Canvas>();
        go.AddComponent<CanvasScaler>().referenceResolution = reference;
        ((RectTransform)go.transform).sizeDelta = reference;
        return canvas;
    }

    // Art is blank: a sprite or a clip is its name.
    static Sprite MakeSprite(string name) {
        // A blank 4 x 4 texture with its pivot at the centre; only the name tells one sprite from
        // another.
        Sprite s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    static AudioClip MakeClip(string name) {
        // 4410 samples of mono at 44100 Hz make a clip of 0.1 second.
        return AudioClip.Create(name, 4410, 1, 44100, false);
    }

    static Material MakeMaterial(string name) {
        return new Material(Shader.Find("Sprites/Default")) { name = name };
    }

    /// <summary>
    /// Each call replaces the sprite, so a second Draw renames what the object shows.
    /// </summary>
    static SpriteRenderer Draw(GameObject go, string sprite) {
        SpriteRenderer r = Comp<SpriteRenderer>(go);
        r.sprite = MakeSprite(sprite);
        return r;
    }

    /// <summary>
    /// A new collider is added on every call (not got-or-added), which lets a knife carry both a
    /// polygon and a circle.
    /// </summary>
    static T Collider<T>(GameObject go, float radius, Vector2 offset, bool trigger) where T : Collider2D {
        T c = go.AddComponent<T>();
        c.radius = radius;
        c.offset = offset;
        c.isTrigger = trigger;
        return c;
    }

    #endregion

    #region Reflection fill

    // Gives every serialized field that holds nothing yet an object named after it: "Owner.field",
    // nested groups "Owner.group.field", list elements "Owner.list[i]".
    void Fill(object holder, string prefix, Transform parent) {
        // Walks from the holder's type up through its bases while they belong to the game's
        // assembly and the global namespace, so Unity's own base classes are skipped. DeclaredOnly
        // keeps each field from being seen twice.
        for (Type type = holder.GetType(); type != null && type.Assembly == typeof(GameScene).Assembly && type.Namespace == null; type = type.BaseType) {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                // Fields marked HideInInspector are left alone, as the inspector would have them.
                if (!IsSerialized(f) || f.IsDefined(typeof(HideInInspector), false)) continue;
                string name = prefix + "." + f.Name;
                object now = f.GetValue(holder);
                Type t = f.FieldType;
                // Only arrays and List<T> count as lists; any other generic type is handled as a
                // single value.
                Type elem = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
                if (elem != null) {
                    // A list that already has elements is kept. An empty or null list is replaced
                    // only when counts has a size for its name; otherwise it stays as it is.
                    if (now is IList l && l.Count > 0) continue;
                    // Normal maps element paths to one key, so every stickerArray[i].Item is
                    // looked up as "GameView.stickerArray[].Item".
                    if (!counts.TryGetValue(Normal(name), out int n)) continue;
                    // An array is made at its full size and filled in place; a list starts empty
                    // and grows with Add.
                    IList list = t.IsArray ? Array.CreateInstance(elem, n) : (IList)Activator.CreateInstance(t);
                    for (int i = 0; i < n; i++) {
                        // Elements are named "Owner.list[i]". For a group element such as
                        // stickerArray[2], Make finds "GameView.stickerArray[2].objGroup" in made
                        // and puts the group's items under it.
                        object e = Make(elem, name + "[" + i + "]", f.Name, parent, holder);
                        if (t.IsArray) list[i] = e; else list.Add(e);
                    }
                    f.SetValue(holder, list);
                } else if (typeof(UnityEngine.Object).IsAssignableFrom(t)) {
                    // A Unity object is kept unless it compares equal to null, so a destroyed
                    // object is replaced as well.
                    if (now is UnityEngine.Object o && o != null) continue;
                    object v = Make(t, name, f.Name, parent, holder);
                    // When Make returns null, for a type it cannot make, the field stays empty.
                    if (v != null) f.SetValue(holder, v);
                } else if (IsGroup(t)) {
                    // A null group is created first and then filled. Its objects go under the
                    // group's root: for example, GameView.revivePanel's under
                    // "GameView.revivePanel.self".
                    if (now == null) f.SetValue(holder, now = Activator.CreateInstance(t, true));
                    Fill(now, name, GroupParent(name, parent));
                }
            }
        }
    }

    // A group's objects go under its own root object when the scene has one.
    Transform GroupParent(string name, Transform fallback) {
        // The suffixes are tried in order and the first found wins. With none found, the group
        // shares its owner's parent.
        foreach (string root in new[] { ".self", ".panel", ".group", ".groupObj", ".objGroup" })
            if (made.TryGetValue(name + root, out GameObject go)) return go.transform;
        return fallback;
    }

    /// <summary>
    /// Only null fields are replaced: strings with "", arrays and lists with empty ones, groups
    /// with new instances. The sweep also goes into groups that were already set, but only down to
    /// depth 4, so groups nested five deep are not entered.
    /// </summary>
    static void Serialized(object holder, int depth) {
        for (Type type = holder.GetType(); type != null && type.Namespace == null; type = type.BaseType) {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                if (!IsSerialized(f)) continue;
                Type t = f.FieldType;
                object v = f.GetValue(holder);
                if (v == null) {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                    else if (IsGroup(t)) v = Activator.CreateInstance(t, true);
                    if (v != null) f.SetValue(holder, v);
                }
                if (v != null && depth < 5 && IsGroup(t))
                    Serialized(v, depth + 1);
            }
        }
    }

    // Serialized groups exist before anything is put in them, as the inspector has them.
    static void Groups(object holder) {
        // Only public fields are looked at, inherited ones included. A group field that already
        // holds an instance is kept.
        foreach (FieldInfo f in holder.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
            Type t = f.FieldType;
            if (!t.IsArray && IsGroup(t) && f.GetValue(holder) == null)
                f.SetValue(holder, Activator.CreateInstance(t, true));
        }
    }

    // What Unity's serializer keeps: public or [SerializeField] fields, not readonly or [NonSerialized].
    static bool IsSerialized(FieldInfo f) {
        // IsInitOnly marks readonly fields, which Unity's serializer does not keep.
        return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
    }

    // A [Serializable] class of the game: a group of fields that the inspector shows in place.
    static bool IsGroup(Type t) {
        // Only classes count, so structs and library types in other namespaces are never made into
        // groups.
        return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace == null;
    }

    // "GameView.stickerArray[2].Item" -> "GameView.stickerArray[].Item"
    static string Normal(string name) {
        // Every bracketed number is replaced, whatever its depth.
        return System.Text.RegularExpressions.Regex.Replace(name, @"\[\d+\]", "[]");
    }

    /// <summary>
    /// The field's type decides what is made. Art gets blank assets; groups are created and filled
    /// in turn; components and GameObjects come from the named object that Obj makes or finds.
    /// </summary>
    object Make(Type t, string name, string field, Transform parent, object holder) {
        if (t == typeof(Sprite)) return MakeSprite(name);
        // A clip is named after the field alone, so fields of the same name on different owners
        // give clips with the same name.
        if (t == typeof(AudioClip)) return MakeClip(field);
        if (t == typeof(Material)) return MakeMaterial(name);
        if (IsGroup(t) && !typeof(UnityEngine.Object).IsAssignableFrom(t)) {
            object group = Activator.CreateInstance(t, true);
            Fill(group, name, GroupParent(name, parent));
            return group;
        }
        // A component of the game is found on the holder's own object (GameMgr.Audios).
        if (holder is Component owner && t.Namespace == null && typeof(Component).IsAssignableFrom(t)) {
            foreach (Component c in owner.gameObject.GetComponents<Component>())
                if (t.IsInstanceOfType(c)) return c;
        }
        // Types that are neither components nor GameObjects, such as a texture, get null and the
        // field stays empty.
        if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) return null;
        // Going through Obj means an object built by hand under this name is reused with whatever
        // it already has.
        GameObject go = Obj(name, parent);
        if (t == typeof(GameObject)) {
            // A name ending in "Template" becomes an inactive button whose child Text shows the
            // full name.
            if (name.EndsWith("Template")) {
                go.SetActive(false);
                Comp<Button>(go);
                AddText(New("Text", go.transform), name);
            } else if (texts.Contains(field) || field.IndexOf("text", StringComparison.OrdinalIgnoreCase) >= 0) {
                AddText(go);
            } else {
                Comp<Image>(go);
            }
            return go;
        }
        if (t == typeof(Transform)) return go.transform;
        // A RectTransform field also gets an Image, so something shows there.
        if (t == typeof(RectTransform)) {
            Comp<Image>(go);
            return go.transform;
        }
        if (t == typeof(Text)) return AddText(go);
        // Any other component type uses the one already on the object, or adds it.
        return go.GetComponent(t) ?? go.AddComponent(t);
    }

    #endregion

    #region GameMgr, Audios, Scenes

    /// <summary>
    /// The root starts inactive; Activate switches it on first.
    /// </summary>
    void BuildGameMgr() {
        gameMgr = Root("GameMgr", false);
        var mgr = gameMgr.AddComponent<GameMgr>();
        var audios = gameMgr.AddComponent<Audios>();
        var scenes = gameMgr.AddComponent<Scenes>();
        // Fill only makes Unity objects, lists and groups, so these two numbers set beforehand
        // stay as they are.
        audios.Poke_First_Delay = 0.05f;
        audios.coinFallVolumeReduce = 0.5f;
        // The lock and flash images cover the whole screen, over every other canvas.
        GameObject canvas = New("Scenes Canvas", gameMgr.transform, typeof(Canvas), typeof(CanvasScaler));
        canvas.transform.localScale = new Vector3(canvasScale, canvasScale, canvasScale);
        canvas.GetComponent<CanvasScaler>().referenceResolution = reference;
        Fill(mgr, "GameMgr", canvas.transform);
        Fill(audios, "Audios", canvas.transform);
        Fill(scenes, "Scenes", canvas.transform);
    }

    #endregion

    #region The play field: fruit, knives, walls

    /// <summary>
    /// Builds the walls, the fruit and the knives by hand, with the child order and colliders that
    /// the game's code relies on.
    /// </summary>
    void BuildPlay(GameView view) {
        // Walls: child 0 is wall 0 (a plain colour), child 1 goes over the walls.
        view.wallCanvasTransform = wallCanvas.transform;
        Comp<Image>(New("Wall 0", wallCanvas.transform));
        Comp<Image>(New("Wall Shade", wallCanvas.transform));
        // The boss wall comes third on the wall canvas and starts hidden, since its name is in the
        // hidden set.
        Comp<Image>(Obj("GameView.bossBg", wallCanvas.transform));
        // The wall template sits under the inactive templates root.
        view.wallDefaultObj = New("Wall Default", templates, typeof(Image));

        Transform rc = rotateCanvas.transform;
        view.tempGroup = Obj("GameView.tempGroup", rc).transform;
        view.leftKnifeTempGroup = Obj("GameView.leftKnifeTempGroup", rc).transform;
        view.coinTempGroup = Obj("GameView.coinTempGroup", rc).transform;
        view.effectTmp = Obj("GameView.effectTmp", rc);
        GameObject playerGroup = Obj("GameView.playerGroup", rc);
        // The hand shadow is in the hidden set and starts inactive. Both hands are active but stay
        // unseen while their group is hidden.
        foreach (string n in new[] { "playerGroup_HandShadow", "playerGroup_Hand0", "playerGroup_Hand1" })
            Comp<Image>(Obj("GameView." + n, playerGroup.transform));

        // The fruit: self > [0] shadows, [1] "Fruit" > [0] rotate (stuck knives and coins), [1] target
        // (the collider); [2] images. Target, shadows and images are scaled to the stage's size.
        GameObject self = Obj("GameView.targetGroup.self", rc);
        // The fruit's centre sits 300 canvas units above the rotate canvas's centre.
        self.transform.localPosition = new Vector3(0, 300, 0);
        Obj("GameView.targetGroup.shadowImgGroup", self.transform);
        GameObject fruit = New("Fruit", self.transform);
        // Created before target, so rotate is the Fruit's child 0 and target its child 1, the
        // order in the comment above.
        Obj("GameView.targetGroup.rotate", fruit.transform);
        GameObject target = Obj("GameView.targetGroup.target", fruit.transform);
        target.AddComponent<Target>();
        // A trigger of radius 173, the fruit's edge at a size of 1.
        Collider<CircleCollider2D>(target, fruitRadius, Vector2.zero, true);
        // The project's physics settings: a stuck knife (layer 10) and its close collider (8) never meet
        // the fruit or coins (Default), so a canvas switched back on does not count a stuck knife again.
        Physics2D.IgnoreLayerCollision(10, 0);
        Physics2D.IgnoreLayerCollision(8, 0);
        // Created after shadowImgGroup and Fruit, so imgGroup becomes self's child 2.
        Obj("GameView.targetGroup.imgGroup", self.transform);
        view.targetDefaultObj = New("Fruit Default", templates);
        Draw(view.targetDefaultObj, "Fruit");
        view.shadowDefaultObj = New("Fruit Shadow Default", templates);
        Draw(view.shadowDefaultObj, "Fruit Shadow");

        // Knife sets: one group a set with its shadow and three colours; each colour is a knife
        // that Shot copies.
        view.knifeSetList = new List<GameView.KnifeSet>();
        // 10 sets of 3 colours make 30 knives. Set i, colour c uses knifeItemList[i * 3 + c + 1],
        // so [1] up to [30] are used and entry 0 never is.
        for (int i = 0; i < 10; i++) {
            // Made with New, not Obj, so neither the set nor its knives go into made.
            GameObject group = New("Knife Set " + i, rc);
            group.SetActive(false);
            var set = new GameView.KnifeSet { color = new GameObject[3] };
            set.shadow = New("Knife Shadow", group.transform);
            // The shadow sits 10 units below the knife at -600, one unit further back in z.
            set.shadow.transform.localPosition = new Vector3(0, -610, 1);
            // The alpha of 50/255 makes the shadow a faint black.
            Draw(set.shadow, "Knife Shadow " + i).color = new Color(0, 0, 0, 50f / 255f);
            for (int c = 0; c < 3; c++) {
                string sku = OGTuner.globalParam.knifeItemList[i * 3 + c + 1].sku;
                GameObject knife = New("GameView.knifeSetList[" + i + "].color[" + c + "]", group.transform);
                // Every colour starts inactive.
                knife.SetActive(false);
                knife.transform.localPosition = new Vector3(0, -600, 0);
                MakeKnife(knife, sku);
                set.color[c] = knife;
            }
            view.knifeSetList.Add(set);
        }
    }

    // The knife in hand, copied for each throw: layer 9 while it flies, its child 1 "CloseColider" too
    // (Target moves them to 10 and 8 as it sticks). Its body and its tip are colliders; the
    // CloseColider tells a near miss ("Risky"). The knife in hand itself takes no part in physics:
    // Shot sets its copy's body simulated and dynamic.
    void MakeKnife(GameObject knife, string sprite) {
        knife.layer = 9;
        Draw(knife, sprite);
        Knife k = knife.AddComponent<Knife>();
        Rigidbody2D body = knife.AddComponent<Rigidbody2D>();
        // Kinematic and not simulated, so the knife in hand stays out of physics until its copy is
        // changed.
        body.bodyType = RigidbodyType2D.Kinematic;
        body.simulated = false;
        // The body is a polygon of radius 36 at the pivot; the tip is a circle of radius 10 placed
        // 178 above it.
        Collider<PolygonCollider2D>(knife, bodyRadius, Vector2.zero, false);
        Collider<CircleCollider2D>(knife, tipRadius, new Vector2(0, tipOffset), false);
        // The ghost trail is present but switched off.
        knife.AddComponent<GhostSprites>().enabled = false;
        // The Handle is made before CloseColider, which keeps CloseColider at child 1 as the
        // comment above needs. Changing the order breaks that index.
        Draw(New("Handle", knife.transform), sprite + " Handle");
        k.riskyPolygonCollider2D = CloseColider(knife, 9);
    }

    // A knife's near-miss collider, which tells "Risky": on layer 8 once the knife is stuck.
    static PolygonCollider2D CloseColider(GameObject knife, int layer) {
        // Its layer is given by the caller: 9 for the knife in hand, 8 for a static knife.
        GameObject close = New("CloseColider", knife.transform);
        close.layer = layer;
        close.AddComponent<CloseColiderScript>();
        return Collider<PolygonCollider2D>(close, riskyRadius, Vector2.zero, true);
    }

    #endregion

    #region The store

    void BuildStore(StoreView sv) {
        // The store code walks StoreCanvas by child index and name: child 1 is "Panel", whose
        // children it shows and hides except "Enter Button" and "New Item Anime"; "Coin Group",
        // "Reminder Group" and "New Tag" stay as they are when the store closes.
        Transform sc = storeCanvas.transform;
        // The background comes first, so Panel is the store canvas's child 1.
        Comp<Image>(New("Store Background", sc)).color = new Color(0, 0, 0, 0.9f);
        GameObject panel = New("Panel", sc, typeof(Image));
        sv.panel = panel;
        // The panel is set directly and entered in made, so Fill leaves the field alone and Obj
        // returns this object.
        made["StoreView.panel"] = panel;
        GameObject items = New("Store Items", panel.transform);
        // "Store Items" is not a field path; it is only the parent for Fill of the three store
        // components. It starts inactive.
        made["Store Items"] = items;
        items.SetActive(false);
        GameObject enter = New("Enter Button", panel.transform);
        Comp<Image>(Obj("StoreView.enterBtn", enter.transform));
        foreach (string n in new[] { "noticeObj", "noticeShadowObj", "btnNotice" })
            Comp<Image>(Obj("StoreView." + n, enter.transform));
        // The notice text sits under noticeObj, with "0" to begin.
        sv.noticeText = AddText(Obj("StoreView.noticeText", made["StoreView.noticeObj"].transform), "0");
        GameObject anime = New("New Item Anime", panel.transform);
        Obj("StoreView.newItemAnime.groupObj", anime.transform);

        // The Coin Group holds objects of GameView and IapManager fields. Since they are already
        // in made, Fill puts those same objects, on the store canvas, into the fields.
        GameObject coins = New("Coin Group", sc);
        GameObject coinGroup = Obj("GameView.coinTextGroup", coins.transform);
        Obj("StoreView.coinBase", coinGroup.transform);
        AddText(Obj("GameView.coinText", coinGroup.transform), "0");
        Comp<Image>(Obj("GameView.coinImgObj", coinGroup.transform));
        Comp<Image>(Obj("IapManager.btn", coinGroup.transform));
        Obj("StoreView.reminder.groupObj", New("Reminder Group", sc).transform);
        GameObject tag = New("New Tag", sc);
        Obj("StoreView.newTag", tag.transform);
        Obj("StoreView.newTagShadow", tag.transform);

        // Item panels: frames 0 to 2 are in the scene, InitStore makes the others from the box.
        string[] panels = { "fruitPanel", "knifePanel", "wallPanel" };
        // Each of the three panels gets a grid with 280 x 280 cells and three frames; further
        // frames are made from the box at runtime.
        GameObject scroll = Obj("StoreView.scrollView", items.transform);
        var rect = scroll.AddComponent<ScrollRect>();
        foreach (string p in panels) {
            GameObject pg = Obj("StoreView." + p, scroll.transform);
            pg.AddComponent<GridLayoutGroup>().cellSize = new Vector2(280, 280);
            for (int i = 0; i < 3; i++) MakeFrame("Frame " + i, pg.transform);
        }
        // The scroll view starts on the fruit panel.
        rect.content = (RectTransform)made["StoreView.fruitPanel"].transform;
        sv.frameBoxDefaultObj = MakeFrame("Frame Box", templates);
        sv.fruitItemDefaultObj = MakeItem("Fruit Item", true);
        sv.knifeItemDefaultObj = MakeItem("Knife Item", true);
        sv.wallItemDefaultObj = MakeItem("Wall Item", false);
        sv.selectTabColor = new Color(1f, 0.85f, 0.25f, 1f);
        // The names match Fill's naming for the three storeTab elements, so the tabs are reused.
        // Only tab 0's base is active.
        for (int i = 0; i < 3; i++) {
            GameObject tab = Obj("StoreView.storeTab[" + i + "].tabObj", items.transform);
            Comp<Image>(tab);
            Obj("StoreView.storeTab[" + i + "].baseObj", tab.transform).SetActive(i == 0);
            AddText(Obj("StoreView.storeTab[" + i + "].tagText", tab.transform), new[] { "Fruit", "Knife", "Wall" }[i]);
        }
        foreach (string n in new[] { "SelectBtnGroupObj", "BuyBtnGroupObj" }) {
            GameObject b = Obj("StoreView." + n, items.transform);
            // Both button groups sit 545 units below the items' centre.
            b.transform.localPosition = new Vector3(0, -545, 0);
            AddText(New("Text", b.transform), n.StartsWith("Select") ? "SELECT" : "BUY");
        }
        AddText(Obj("StoreView.itemNameText", Obj("StoreView.itemNameLineObj", items.transform).transform));
        AddText(Obj("StoreView.dialogText", Obj("StoreView.dialogBox", items.transform).transform), "Tap again to buy");
        Obj("StoreView.exitBtn", items.transform);
        GameObject reminder = made["StoreView.reminder.groupObj"];
        Obj("StoreView.reminder.shadowRT", reminder.transform);
        GameObject banner = Obj("StoreView.reminder.bannerObj", reminder.transform);
        AddText(New("Text", banner.transform), "New knife!");
        Obj("StoreView.reminder.itemBoxObj", reminder.transform);
        Obj("StoreView.reminder.lightTransform", reminder.transform);
        Obj("StoreView.reminder.closeBtn", reminder.transform);
        GameObject group = made["StoreView.newItemAnime.groupObj"];
        Obj("StoreView.newItemAnime.lightObj", group.transform);
        AddText(Obj("StoreView.newItemAnime.bannerText", group.transform));
        GameObject worm = Obj("StoreView.wormFreeCoinBtn", items.transform);
        // Each worm is made explicitly inactive, so the hidden set does not decide.
        for (int i = 0; i < 6; i++) Comp<Image>(Obj("StoreView.wormList[" + i + "]", worm.transform, false));
    }

    // A frame of the item grid: a Button, child 0 its base, child 1 the price.
    static GameObject MakeFrame(string name, Transform parent) {
        // A new frame each call, with its base as child 0 and its price as child 1.
        GameObject frame = New(name, parent, typeof(Image), typeof(Button));
        New("Base", frame.transform, typeof(Image));
        AddText(New("Price", frame.transform), "0");
        return frame;
    }

    // Fruit and knife items: child 0 the shadow, child 1 the picture; a wall item is one picture.
    GameObject MakeItem(string name, bool withChildren) {
        // A wall item is only an Image; fruit and knife items have Shadow at child 0 and Picture
        // at child 1.
        GameObject item = New(name, templates);
        if (!withChildren) {
            item.AddComponent<Image>();
            return item;
        }
        New("Shadow", item.transform, typeof(Image));
        New("Picture", item.transform, typeof(Image));
        return item;
    }

    #endregion

    #region Panels: stage texts, shop, gift bar, dialogs

    /// <summary>
    /// Builds by hand the texts, dialogs, shop and gift bar that need a set parent, child order,
    /// position or starting text.
    /// </summary>
    void BuildPanels(GameView view, IapManager iap, GiftMgr gift) {
        // Labels that StageChangeIE moves between BaseSecondCanvas and TopCanvas (sibling index 4).
        Transform bs = baseSecondCanvas.transform;
        // The four labels are created in this order, so they become the base second canvas's
        // children 0 to 3.
        foreach (string n in new[] { "stageTextObj", "stageNumber", "warningTextObj", "leftCount" })
            AddText(Obj("GameView." + n, bs));
        AddText(Obj("GameView.timerText", bs), "Time:0");
        GameObject clock = New("Clock Group", bs);
        foreach (string n in new[] { "speedBaseObj", "speedObj", "speedBaseObj2", "speedObj2", "rotateObj" })
            Comp<Image>(Obj("GameView.clockGroup." + n, clock.transform, false));
        foreach (string n in new[] { "fastTextObj", "leftTextObj", "rightTextObj", "rotateTextObj" })
            AddText(Obj("GameView.clockGroup." + n, clock.transform, false), n.Replace("TextObj", ""));
        GameObject close = Obj("GameView.closeObj", bs);
        AddText(close);
        view.closeChildText = AddText(Obj("GameView.closeChildText", close.transform));

        // The tap zone covers the play field; its handler throws a knife.
        tapZone = Obj("GameView.tapZoneET", mainCanvas.transform);
        Comp<Image>(tapZone).color = new Color(0, 0, 0, 0);
        // Wire adds its PointerDown entry through Comp, which finds this same EventTrigger.
        view.tapZoneET = tapZone.AddComponent<EventTrigger>();

        // The success effect: ten copies of effectIn are made around its parent.
        GameObject success = Obj("GameView.successEffectGroup", mainCanvas.transform);
        // The effect sits under a parent of its own, where the copies are placed.
        Comp<Image>(Obj("GameView.effectIn", New("Effect In Parent", success.transform).transform));
        // The knife's hit lines: two groups, each with its line as child 0.
        view.effectGroup = New("Knife Effect", templates);
        foreach (string n in new[] { "Up", "Down" })
            Draw(New("Line", New(n + " Line Group", view.effectGroup.transform).transform), n + " Line");

        GameObject hand = Obj("GameView.handGroup", mainCanvas.transform);
        // Three hands, of which only Hand 0 starts active.
        for (int i = 0; i < 3; i++) New("Hand " + i, hand.transform, typeof(Image)).SetActive(i == 0);
        GameObject scroll = Obj("GameView.stageNumScrollPanel", mainCanvas.transform);
        view.stageNumObjList = new List<GameObject>();
        view.stageNumTextList = new List<Text>();
        // Nine numbers at x = (i - 4) * 200, from -800 to 800 with i = 4 at the centre.
        for (int i = 0; i < 9; i++) {
            GameObject o = Obj("GameView.stageNumObjList[" + i + "]", scroll.transform);
            Comp<Image>(o);
            o.transform.localPosition = new Vector3((i - 4) * 200, 0, 0);
            view.stageNumObjList.Add(o);
            view.stageNumTextList.Add(AddText(Obj("GameView.stageNumTextList[" + i + "]", o.transform)));
        }
        GameObject sticker = Obj("GameView.stickerGroup", mainCanvas.transform);
        // Named to match the stickerArray groups, so Fill reuses each objGroup and its five items.
        // Each group starts inactive.
        for (int i = 0; i < 4; i++) {
            GameObject g = Obj("GameView.stickerArray[" + i + "].objGroup", sticker.transform, false);
            for (int j = 0; j < 5; j++) Comp<Image>(Obj("GameView.stickerArray[" + i + "].Item[" + j + "]", g.transform));
        }
        GameObject revive = Obj("GameView.revivePanel.self", mainCanvas.transform);
        GameObject reviveClock = Obj("GameView.revivePanel.clock", revive.transform);
        // Nine masks, the count that counts holds for this list.
        for (int i = 0; i < 9; i++) Obj("GameView.revivePanel.mask[" + i + "]", reviveClock.transform);
        Comp<Image>(Obj("GameView.revivePanel.fruit", reviveClock.transform));
        GameObject share = Obj("GameView.shareGroup.panel", mainCanvas.transform);
        GameObject photoGroup = Obj("GameView.shareGroup.photoGroup", share.transform);
        GameObject photo = Obj("GameView.shareGroup.photo", photoGroup.transform);
        Obj("GameView.shareGroup.shotPointLBTransform", photo.transform).transform.localPosition = new Vector3(-150, -200, 0);
        ((RectTransform)Obj("GameView.shareGroup.frameRectTransform", photo.transform).transform).sizeDelta = new Vector2(330, 447);
        foreach (string n in new[] { "shareBtnObj", "cancelBtnImg" }) {
            GameObject b = Obj("GameView.shareGroup." + n, share.transform);
            Comp<Image>(b);
            AddText(Obj(n == "shareBtnObj" ? "GameView.shareGroup.shareBtnText" : "GameView.shareGroup.exitBtnText", b.transform), n == "shareBtnObj" ? "Share" : "Exit");
        }
        GameObject worm = Obj("GameView.wormDialogPanel.self", topCanvas.transform);
        GameObject window = Obj("GameView.wormDialogPanel.window", worm.transform);
        foreach (string n in new[] { "yesBtn", "noBtn" })
            AddText(Obj("GameView.wormDialogPanel." + n + "Text", Obj("GameView.wormDialogPanel." + n, window.transform).transform), n == "yesBtn" ? "Yes" : "No");
        GameObject w = Obj("GameView.wormDialogPanel.worm", window.transform);
        foreach (string n in new[] { "worm_Face0", "worm_Face1", "worm_Eye0", "worm_Eye1" })
            Obj("GameView.wormDialogPanel." + n, w.transform, !n.EndsWith("1"));
        Obj("GameView.creditsPanel", topCanvas.transform);
        Obj("GameView.videoCoinPanel.self", topCanvas.transform);
        GameObject menuBtn = Obj("GameView.menuGroup.self", mainCanvas.transform);
        foreach (string n in new[] { "enterImgObj", "dialog" }) Obj("GameView.menuGroup." + n, menuBtn.transform);
        // menuGroup already exists because Groups ran for the view at the start of Build.
        view.menuGroup.enterImg = Comp<Image>(made["GameView.menuGroup.enterImgObj"]);
        view.menuGroup.closeImg = Comp<Image>(Obj("GameView.menuGroup.closeImg", menuBtn.transform));
        // The Image is disabled while its object stays active.
        view.menuGroup.closeImg.enabled = false;
        AddText(Obj("GameView.menuGroup.dialogText", made["GameView.menuGroup.dialog"].transform), "Level Menu");
        GameObject skip = Obj("GameView.skipGroup.self", mainCanvas.transform);
        AddText(Obj("GameView.skipGroup.coinText", skip.transform));
        GameObject intro = Obj("GameView.introGroup.self", mainCanvas.transform);
        foreach (string n in new[] { "tag", "titleObj", "okButton" }) Obj("GameView.introGroup." + n, intro.transform);
        GameObject ribbon = Obj("GameView.bossRibbon.group", mainCanvas.transform);
        foreach (string n in new[] { "ribbon", "titleText", "dialogText", "btnShadow", "btn", "face" })
            Obj("GameView.bossRibbon." + n, ribbon.transform, n == "ribbon" || n == "face" || n == "titleText");
        GameObject reward = Obj("GameView.bossRewardGroup", mainCanvas.transform);
        Comp<Image>(reward);
        foreach (string n in new[] { "bossRewardText", "bossRewardLight", "bossRewardItem", "bossRewardUseBtn", "bossRewardTapToUseTextObj" })
            Obj("GameView." + n, reward.transform);
        GameObject attempt = Obj("GameView.attemptGroup", mainCanvas.transform);
        // The panel's RectTransform also gets an Image so it shows.
        view.attemptCountPanelRT = (RectTransform)Obj("GameView.attemptCountPanelRT", attempt.transform).transform;
        Comp<Image>(view.attemptCountPanelRT.gameObject);
        Obj("GameView.attemptCountNumber", attempt.transform);
        GameObject tutorial = Obj("GameView.tutorialGroup.self", mainCanvas.transform);
        foreach (string n in new[] { "shadowObj", "handObj", "effectObj" }) Obj("GameView.tutorialGroup." + n, tutorial.transform);
        GameObject knives = Obj("GameView.totalLeftKnifeImageGroup", mainCanvas.transform);
        // Ten images, the size that counts gives this list.
        for (int i = 0; i < 10; i++) Obj("GameView.totalLeftKnifeImageList[" + i + "]", knives.transform);
        AddText(Obj("GameView.totalLeftKnifeText", knives.transform));
        GameObject next = Obj("GameView.nextFruitBtn", mainCanvas.transform);
        next.transform.localPosition = new Vector3(400, -900, 0);
        Obj("GameView.nextFruitBtnMask", next.transform);

        // The shop panel sits over every canvas: it opens from the store too.
        GameObject iapGroup = Obj("IapManager.group", topCanvas.transform);
        Comp<Image>(iapGroup);
        GameObject iapPanel = Obj("IapManager.panel", iapGroup.transform);
        GameObject list = New("Item List", iapPanel.transform);
        // Six buttons, each with a child Text naming its offer.
        for (int i = 0; i < 6; i++) {
            GameObject b = Obj("IapManager.itemBtnList[" + i + "]", list.transform);
            AddText(New("Text", b.transform), new[] { "Free", "Coins", "Coins", "Coins", "Remove Ads", "Restore" }[i]);
        }
        // itemBtnList[4]'s parent holds the "no ads" mark at child 2.
        New("No Ads Mark", list.transform, typeof(Image)).transform.SetSiblingIndex(2);
        Obj("IapManager.closeBtn", iapPanel.transform);

        // The gift bar: the fill line's head starts on the goal marker, so Init takes the line's
        // width as a full bar.
        GameObject bar = Obj("GiftMgr.self", mainCanvas.transform);
        GameObject line = Obj("GiftMgr.fillLine", bar.transform);
        ((RectTransform)line.transform).sizeDelta = new Vector2(600, 24);
        // Head and goal both sit at x = 300, half the line's 600 width.
        GameObject head = Obj("GiftMgr.fillLineHead", line.transform);
        head.transform.localPosition = new Vector3(300, 0, 0);
        Obj("GiftMgr.fillLineGoalTransform", bar.transform).transform.localPosition = new Vector3(300, 0, 0);
        AddText(Obj("GiftMgr.fillLineHeadTextOBj", head.transform));
        gift.cutLineImg = Comp<Image>(Obj("GiftMgr.cutLineImg", bar.transform));
        // The cut line's Image starts disabled.
        gift.cutLineImg.enabled = false;
        GameObject btn = Obj("GiftMgr.btnObj", bar.transform);
        Comp<Image>(btn);
        // An EventTrigger on the gift button; no entries are added here.
        btn.AddComponent<EventTrigger>();
        AddText(Obj("GiftMgr.btnText", btn.transform));
    }

    #endregion

    #region The home screen

    void BuildHome(HomeScene home) {
        Transform hc = homeCanvas.transform;
        // Host sends its taps and drags to this panel while the home canvas shows.
        tapPanel = Obj("HomeScene.tapPanel", hc);
        Comp<Image>(tapPanel);
        foreach (string n in new[] { "title_Knife", "title_Fruit", "title_VS" })
            Comp<Image>(Obj("HomeScene." + n, hc)).color = new Color(1, 1, 1, 0);
        GameObject melon = Obj("HomeScene.melon", hc);
        Comp<Image>(melon);
        home.melonChildTransform = Obj("HomeScene.melonChildTransform", melon.transform).transform;
        Comp<Image>(home.melonChildTransform.gameObject);
        // The hint keeps "Tap to play" unless a text was set before.
        AddText(Obj("HomeScene.tapHint", hc), "Tap to play");
    }

    #endregion

    // What the reflection fill leaves for the code: values, sprites named after the items, menu templates.
    void AfterFill(GameView view, StoreView sv, IapManager iap, GiftMgr gift) {
        // 14 fruit sets take their sprites' names from fruitItemList[1] to [14], plus " Shadow"
        // for the shadow.
        for (int i = 0; i < view.targetSetList.Count; i++) {
            view.targetSetList[i].mainSprite.name = OGTuner.globalParam.fruitItemList[i + 1].sku;
            view.targetSetList[i].shadowSprite.name = OGTuner.globalParam.fruitItemList[i + 1].sku + " Shadow";
        }
        for (int i = 0; i < view.wallSetList.Count; i++) {
            // The 15 walls of the game and of the store take the same names, from wallItemList[1]
            // to [15].
            view.wallSetList[i].name = OGTuner.globalParam.wallItemList[i + 1].sku;
            sv.wallItemSetList[i].name = OGTuner.globalParam.wallItemList[i + 1].sku;
        }
        // The material was made by Fill's MakeMaterial; this sets its gray level to 1.
        view.grayMaterial.SetFloat("_GrayLevel", 1f);
        // The worms are hidden again after the fill.
        foreach (GameObject t in sv.wormList) t.SetActive(false);
    }

    #region Wiring (as the inspector would)

    /// <summary>
    /// Adds a Button when there is none, which also lets Host's Click find something to press.
    /// </summary>
    static void Click(GameObject go, Action action) {
        Comp<Button>(go).onClick.AddListener(() => action());
    }

    /// <summary>
    /// Each call adds a new entry, so an object can answer several events. The event data is
    /// dropped.
    /// </summary>
    static void On(GameObject go, EventTriggerType type, Action action) {
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(data => action());
        Comp<EventTrigger>(go).triggers.Add(entry);
    }

    void Wire(GameController ctrl, Menu menu, StoreController store, IapManager iap, GiftMgr gift, HomeScene home, GameView view, StoreView sv) {
        // Only PointerDown reaches TapScreen; the up and click that Host also sends have no entry
        // here.
        On(tapZone, EventTriggerType.PointerDown, ctrl.TapScreen);
        // The home panel answers down, drag and up. The BeginDrag and EndDrag events that Host
        // sends find no entry.
        On(tapPanel, EventTriggerType.PointerDown, home.OnPointDown);
        On(tapPanel, EventTriggerType.Drag, home.OnPointerDrag);
        On(tapPanel, EventTriggerType.PointerUp, home.OnPointerUp);

        Click(sv.enterBtn, store.OnStoreBtnDown);
        for (int i = 0; i < sv.storeTab.Length; i++) {
            // A copy made inside each pass; capturing i directly would give every tab the loop's
            // final value of 3.
            int tab = i;
            Click(sv.storeTab[i].tabObj, () => store.OnTagDown(tab));
        }
        Click(sv.SelectBtnGroupObj, store.OnSelectBtnDown);
        Click(sv.BuyBtnGroupObj, store.OnBuyBtnDown);
        Click(made["StoreView.exitBtn"], store.OnExitBtnDown);
        On(sv.newItemAnime.groupObj, EventTriggerType.PointerDown, store.OnNewItemPointerDown);
        // The banner answers true and its close button false, through one handler.
        On(sv.reminder.bannerObj, EventTriggerType.PointerDown, () => store.OnReminderPointerDown(true));
        On(made["StoreView.reminder.closeBtn"], EventTriggerType.PointerDown, () => store.OnReminderPointerDown(false));
        Click(sv.wormFreeCoinBtn, store.OnWormBtnDown);

        Click(iap.btn, iap.OnOpenBtnDown);
        for (int i = 0; i < iap.itemBtnList.Count; i++) {
            // As with the tabs, each button captures its own index.
            int item = i;
            Click(iap.itemBtnList[i], () => iap.OnItemBtnDown(item));
        }
        Click(made["IapManager.closeBtn"], iap.OnCloseBtnDown);
        Click(gift.closeBtnObj, gift.OnCloseBtnDown);
        Click(gift.tutorialGroup, gift.OnGiftBarTutorialBtnDown);

        Click(view.revivePanel.yesBtnObj, ctrl.OnReviveYesBtnDown);
        Click(view.revivePanel.noBtnObj, ctrl.OnReviveNoBtnDown);
        On(view.revivePanel.self, EventTriggerType.PointerDown, ctrl.OnReviveAnimationPointerDown);
        Click(view.shareGroup.shareBtnObj, ctrl.OnShareBtnDown);
        // The cancel field is an Image, so its object is wired.
        Click(view.shareGroup.cancelBtnImg.gameObject, ctrl.OnShareExitBtnDown);
        Click(view.introGroup.okButton, ctrl.OnIntroOkBtnDown);
        Click(view.bossRibbon.btn, ctrl.OnBossRibbonBtnDown);
        Click(view.bossRewardUseBtn, ctrl.OnBossRewardUseBtnDown);
        Click(view.bossRewardGroup, ctrl.OnBossExitBtnDown);
        Click(view.wormDialogPanel.yesBtn, ctrl.OnWormYesBtnDown);
        Click(view.wormDialogPanel.noBtn, ctrl.OnWormNoBtnDown);
        Click(view.skipGroup.self, ctrl.OnSkipBtnDown);
        Click(view.nextFruitBtn, ctrl.OnNextFruitBtnDown);

        Click(view.menuGroup.self, menu.OnMenuBtnDown);
        Click(menu.musicBtn, menu.OnMusicBtnDown);
        Click(menu.soundBtn, menu.OnSoundBtnDown);
        Click(menu.homeBtn, menu.OnHomeBtnDown);
        Click(menu.creditsBtn, menu.OnCreditsBtnClick);
        Click(menu.closeBtn, () => menu.OnCancel(true));
        // The credits panel answers with the same handler as the credits button.
        Click(view.creditsPanel, menu.OnCreditsBtnClick);
    }

    #endregion

    // The prefabs that Resources.Load asks for.
    Dictionary<string, GameObject> MakePrefabs() {
        var prefabs = new Dictionary<string, GameObject>();
        // The coin is a trigger polygon of radius 14 with a kinematic body.
        GameObject coin = New("Coin", templates);
        Draw(coin, "Coin");
        coin.AddComponent<Coin>();
        Collider<PolygonCollider2D>(coin, coinRadius, Vector2.zero, true);
        coin.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        prefabs["Prefabs/Coin"] = coin;

        // A static knife: the root turns with the fruit; its child "Player Static" is what a
        // thrown knife fails on (Knife checks that name), child 1 its near-miss collider.
        for (int type = 0; type < 10; type++) {
            for (int color = 0; color < 3; color++) {
                string name = "Knife Static " + type.ToString("00") + color;
                GameObject knife = New(name, templates);
                // The knife sits 351 units below its root's origin.
                knife.transform.localPosition = new Vector3(0, -351, 0);
                // Root and hit child are both tagged "Player" and put on layer 10.
                knife.tag = "Player";
                knife.layer = 10;
                Draw(knife, OGTuner.globalParam.knifeItemList[type * 3 + color + 1].sku);
                GameObject hit = New("Player Static", knife.transform);
                hit.tag = "Player";
                hit.layer = 10;
                Draw(hit, name);
                hit.AddComponent<Knife>();
                // A trigger of the body's radius, 36.
                Collider<PolygonCollider2D>(hit, bodyRadius, Vector2.zero, true);
                // Created after "Player Static", so the near-miss collider is child 1, on layer 8.
                CloseColider(knife, 8);
                prefabs["Prefabs/Knife Static/" + name] = knife;
            }
        }

        // The boss item view, with a "Wave" text child that starts at "00".
        GameObject boss = New("Item Boss View", templates, typeof(Image));
        AddText(New("Wave", boss.transform), "00");
        prefabs["Prefabs/Store/Item Boss View"] = boss;
        return prefabs;
    }
}
