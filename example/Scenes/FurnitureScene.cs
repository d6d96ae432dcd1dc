/*
 * Builds a living-room scene with a camera, a UI root holding the room UI, the furniture info
 * panel and the button collection, and a sofa wired to a furniture-replacing reaction. Make
 * creates each object inactive, so every field is assigned before any component on it is enabled.
 * The closing loop then switches on the top-level objects together. A mouse release over the
 * sofa's collider goes from ClickTrigger to Interactable, then to the reaction collection and the
 * ReplacFurnitureReaction. View rebuilds a one-line summary each frame and logs it only when the
 * text differs from the last one printed.
 */
using UnityEngine;

/// <summary>
/// The living room's sofa with three looks (Grey, Red locked at 50 coins, Blue), its info panel and furniture
/// button. `tap 640 300` taps the sofa; `click FurnitureUI ButtonLeft|ButtonRight|ButtonBuy|ButtonOk`;
/// `click FurnitureButtons HideFurnitureButton` is the panel's back button (closes without OK).
/// The `Screen` object prints what is shown whenever it changes.
/// </summary>
public static class FurnitureScene
{
    /// <summary>
    /// The scene's click trigger on 3D objects: a click on a collider calls Method on it (Interactable.Interact here).
    /// </summary>
    public class ClickTrigger : MonoBehaviour
    {
        public string Method = "Interact";

        void Update()
        {
            RaycastHit hit;
            // Casting runs only on the frame mouse button 0 is released, and only the nearest
            // collider hit gets the message; with DontRequireReceiver, a collider without a Method
            // receiver is passed over without an error.
            if (Input.GetMouseButtonUp(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                hit.collider.SendMessage(Method, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class View : MonoBehaviour
    {
        public MeshRenderer sofa;
        public UIFurnitureInfo info;
        public LivingRoomUIController room;
        /// <summary>
        /// The last summary printed. It starts null, so the first LateUpdate always logs.
        /// </summary>
        string last;

        void LateUpdate()
        {
            // The look is read from the sofa's shared material name, which Look sets to the look's
            // own name, so a chosen Red look prints "sofa Red".
            string s = "[Room] sofa " + sofa.sharedMaterial.name + (room.BackOutButton.activeSelf ? " | room buttons" : "");
            // Panel details are added only while the panel object itself is active; OK and buy
            // parts appear only when those buttons are active.
            if (info.panelfurniture.activeSelf)
                s += " | panel \"" + info.label_name.text + "\"" + (info.buttonselect.activeSelf ? " [OK]" : "")
                    + (info.buttonbuy.activeSelf ? " [buy " + info.buttonbuy.transform.FindChild("Label").GetComponent<UILabel>().text + "]" : "");
            s += " | coins " + PlayerPrefsKey.GetGameCoins();
            // The assignment inside the call records the printed text, so an unchanged screen logs
            // nothing on later frames.
            if (s != last)
                Debug.Log(last = s);
        }
    }

    /// <summary>
    /// Objects start inactive by default, the reverse of HomeScene.Make; a null parent leaves the
    /// object at the scene root.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active = false)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        go.transform.parent = parent;
        return go;
    }

    public static FurnitureData Look(string name, int price, bool unlocked, bool selected)
    {
        FurnitureData d = ScriptableObject.CreateInstance<FurnitureData>();
        d.furniture_name = name;
        d.furniture_price = price;
        // The material takes the look's name so that View can tell which look is on the sofa.
        d.furniture_material = new Material(name);
        d.furniture_is_unlick = unlocked;
        d.furniture_is_slelect = selected;
        return d;
    }

    [Scene("livingroom-furniture")]
    public static void Build()
    {
        GameObject cam = Make("MainCamera", null);
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 1, -10);
        cam.AddComponent<Camera>();
        cam.AddComponent<LivingRoomCameraController>();
        cam.AddComponent<ClickTrigger>();

        GameObject ui = Make("UIRoot", null);
        ui.AddComponent<UICamera>().GetComponent<Camera>().orthographic = true;
        ui.GetComponent<Camera>().orthographicSize = 1f;
        new GameObject("Ads").AddComponent<MobileAdsManager>();
        // LivingRoomUI and its two buttons are made active but sit under the inactive UIRoot, so
        // they only come alive when UIRoot is switched on at the end.
        LivingRoomUIController room = Make("LivingRoomUI", ui.transform, true).AddComponent<LivingRoomUIController>();
        room.BackOutButton = Make("BackOutButton", room.transform, true);
        room.DanceButton = Make("DanceButton", room.transform, true);

        GameObject infoObject = Make("FurnitureUI", ui.transform);
        UIFurnitureInfo info = infoObject.AddComponent<UIFurnitureInfo>();
        info.panelfurniture = Make("PanelFurniture", infoObject.transform);
        // The name label is active, yet stays hidden until PanelFurniture is shown; the back, OK
        // and buy buttons start inactive.
        info.label_name = Make("Name", info.panelfurniture.transform, true).AddComponent<UILabel>();
        info.backbutton = Make("ButtonBack", info.panelfurniture.transform);
        info.buttonselect = Make("ButtonOk", info.panelfurniture.transform);
        info.buttonbuy = Make("ButtonBuy", info.panelfurniture.transform);
        Make("Label", info.buttonbuy.transform, true).AddComponent<UILabel>();

        GameObject buttons = Make("FurnitureButtons", ui.transform);
        buttons.AddComponent<UIFurnitureButtonCollection>().uifurnitureinfo = info;
        // The inactive FurnitureButton is the template handed to the reaction as
        // uifurniturebutton_source.
        UIFurnitureButton source = Make("FurnitureButton", buttons.transform).AddComponent<UIFurnitureButton>();

        GameObject sofa = Make("Sofa", null);
        MeshRenderer renderer = sofa.AddComponent<MeshRenderer>();
        // "Default" is what the sofa shows until a look's material replaces it.
        renderer.sharedMaterial = new Material("Default");
        // The collider is 2 by 1 by 1 so that the tap at screen point 640 300 can hit it.
        sofa.AddComponent<BoxCollider>().size = new Vector3(2, 1, 1);
        ReplacFurnitureReaction replace = ScriptableObject.CreateInstance<ReplacFurnitureReaction>();
        replace.replacefurnitureparent = sofa;
        replace.uifurniturebutton_source = source;
        // Three looks in this order: Grey is free, unlocked and selected; Red costs 50 and is
        // locked and unselected; Blue is free, unlocked and unselected.
        replace.furnituredatas = new[] { Look("Grey", 0, true, true), Look("Red", 50, false, false), Look("Blue", 0, true, false) };
        ReactionCollection reactions = sofa.AddComponent<ReactionCollection>();
        reactions.reactions = new Reaction[] { replace };
        sofa.AddComponent<Interactable>().defaultReactionCollection = reactions;

        View screen = Make("Screen", null).AddComponent<View>();
        screen.sofa = renderer;
        screen.info = info;
        screen.room = room;

        // Activated only after every field is set; the panel, its buttons and the button template
        // stay inactive until other code shows them.
        foreach (GameObject go in new[] { cam, ui, infoObject, buttons, sofa, screen.gameObject })
            go.SetActive(true);
    }
}
