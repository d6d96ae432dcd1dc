/*
 * Builds the farm and farm house scenes in code and prints what each shows. The farm is a Farm
 * root with twelve plant prefabs and three fields, each field wired to its own hidden children,
 * sounds, colliders and the shared seed, coin effect and materials. The farm UI holds the progress
 * bar, the alarm and three plant buttons. Shown components compare a text against the last one
 * each LateUpdate and log it with the time when it changes. The farm house has three plant slots,
 * each with a model and a count label.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The farm and the farm house. Farm: Field1..Field3 (the third locked) at x = -3, 0, 3 under an
/// orthographic camera, 72 px a unit: tap a field at (424|640|856, 360), its sell offer at
/// (x, 468), its coins at (x - 54, 468) and (x + 54, 468). `click Plant<n> OnClick` picks plant n,
/// `click FarmUI ButtonFarmHouse` opens the house. Each change of a field (its active children,
/// `*` when selected) or of the UI is printed. Plant prefabs are blank placeholders, 4 stages each.
/// </summary>
public static class FarmScene
{
    /// <summary>A plant button: its OnClick hands its label to UIFarm, as the scene wires it.</summary>
    public class PlantButton : MonoBehaviour
    {
        /// <summary>
        /// Gives the first UIFarm found this button's own label, whose text is the plant number set
        /// in Build.
        /// </summary>
        public void OnClick()
        {
            FindObjectOfType<UIFarm>().ButtonSelectPlant(GetComponent<UILabel>());
        }
    }

    /// <summary>Prints what is shown whenever it changes.</summary>
    public class Shown : MonoBehaviour
    {
        public string label;
        public System.Func<string> what;
        string last;

        /// <summary>
        /// last starts null and what never returns null here, so the first frame always logs.
        /// </summary>
        void LateUpdate()
        {
            string now = what();
            if (now != last)
                Debug.Log("[" + label + "] " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s " + now);
            last = now;
        }
    }

    static void Show(GameObject go, string label, System.Func<string> what)
    {
        Shown shown = go.AddComponent<Shown>();
        shown.label = label;
        shown.what = what;
    }

    /// <summary>
    /// Unlike a world placement, x and y are local to the parent; children start inactive unless
    /// asked.
    /// </summary>
    static GameObject Child(string name, Transform parent, float x = 0, float y = 0, bool active = false)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A collider w by h and one unit deep, for picking by tap.
    /// </summary>
    static GameObject Box(GameObject go, float w, float h)
    {
        go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
        return go;
    }

    static AudioClip Clip(string name)
    {
        // 2205 samples at 22050 Hz: a tenth of a second of silence.
        return AudioClip.Create(name, 2205, 1, 22050, false);
    }

    static void MainCamera()
    {
        GameObject go = new GameObject("MainCamera");
        go.transform.position = new Vector3(0, 0, -10);
        go.tag = "MainCamera";
        go.AddComponent<Camera>().orthographic = true;
    }

    [Scene("farm")]
    [Scene("SceneFarm")]
    public static void Build()
    {
        MainCamera();
        GameObject root = new GameObject("Farm");
        root.SetActive(false);
        Farm farm = root.AddComponent<Farm>();
        // Index i is plant i / 4 + 1 at stage i % 4: i = 6 gives Plant2Stage2.
        farm.plants = new GameObject[12];
        for (int i = 0; i < 12; i++)
            farm.plants[i] = EngineHost.CreatePrefab("Plant" + (i / 4 + 1) + "Stage" + i % 4);
        // Of the three fields, only the first two are unlocked.
        farm.unlockedFields = 2;
        farm.seedStart = new Vector3(0, -4, 0);
        GameObject seed = Child("Seed", root.transform, 0, -4, true);
        GameObject effect = EngineHost.CreatePrefab("CoinEffect");
        // Index 0 marks a selected field, index 1 is the normal look each field starts with.
        Material[] materials = { new Material("Selected"), new Material("Normal") };
        farm.fields = new FarmField[3];
        for (int i = 0; i < 3; i++)
        {
            // x = 3 i - 3 gives -3, 0 and 3; at 72 px a unit from the screen centre (640, 360)
            // that is 424, 640 and 856.
            GameObject go = Child("Field" + (i + 1), root.transform, i * 3 - 3, 0, true);
            go.AddComponent<MeshRenderer>().sharedMaterial = materials[1];
            go.AddComponent<AudioSource>();
            FarmField f = farm.fields[i] = Box(go, 2, 1.5f).AddComponent<FarmField>();
            Transform t = go.transform;
            f.obj_lock = Child("Lock", t);
            f.select_field_materal = materials;
            f.seed = seed;
            f._clipseed = Clip("seed");
            f.objwater = Child("AskWater", t);
            f.objfertilization = Child("AskFertiliser", t);
            f.objinsecticide = Child("AskInsecticide", t);
            f.objsunlight = Child("AskSunlight", t);
            f.water = Child("Water", t);
            f.fertilization = Child("Fertiliser", t);
            f.insecticide = Child("Insecticide", t);
            f.sunlight = Child("Sunlight", t);
            f._clipwater = Clip("water");
            f._clipfertilization = Clip("fertiliser");
            f._clipinstiticde = Clip("insecticide");
            f._clipsun = Clip("sunlight");
            f.effect_upgrade1 = Child("Upgrade1", t);
            f.effect_upgrade2 = Child("Upgrade2", t);
            f._planeuopgrade = Clip("upgrade");
            // Local y 1.5 puts the offer 108 px higher, at screen y 468; the coins at x -0.75 and
            // 0.75 sit 54 px either side of it.
            f.objsell = Box(Child("SellOffer", t, 0, 1.5f), 1, 0.5f);
            f.sell = Child("Selling", t);
            f._clipsell = Clip("sell");
            f.coins = new[] { Box(Child("Coin1", t, -0.75f, 1.5f), 0.5f, 0.5f), Box(Child("Coin2", t, 0.75f, 1.5f), 0.5f, 0.5f) };
            f.clickcoineffect = effect;
            f.audio_coin = Clip("coin");
            // Prints the field, starred while it has the selected material, then its active direct
            // children without "(Clone)", as in "*Field1: Water".
            Show(go, "Farm", () => (f.GetComponent<MeshRenderer>().sharedMaterial == materials[0] ? "*" : "") + f.name + ":"
                + string.Concat(t.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => " " + c.name.Replace("(Clone)", ""))));
        }

        GameObject ui = new GameObject("FarmUI");
        ui.SetActive(false);
        ui.AddComponent<AudioSource>();
        UIFarm uifarm = ui.AddComponent<UIFarm>();
        uifarm.uislider = Child("Progress", ui.transform, 0, 0, true).AddComponent<UISprite>();
        // The bar starts empty with its fill tween off; the UI line reports "moving" while the
        // tween is on and the fill amount otherwise.
        uifarm.uislider.fillAmount = 0;
        uifarm.uislider.gameObject.AddComponent<TweenFill>().enabled = false;
        uifarm.labelalarm = Child("Alarm", ui.transform);
        uifarm._alarm_clip = Clip("alarm");
        uifarm.spritegrow = Child("GrowSign", ui.transform, 0, 0, true);
        uifarm.spritereclanimed = Child("CareSign", ui.transform, 0, 0, true);
        // Three buttons whose label texts are "1", "2" and "3".
        for (int i = 1; i <= 3; i++)
        {
            GameObject button = Child("Plant" + i, ui.transform, 0, 0, true);
            button.AddComponent<UILabel>().text = "" + i;
            button.AddComponent<PlantButton>();
        }
        Show(ui, "FarmUI", () => "coins " + PlayerPrefsKey.GetGameCoins() + ", exp " + PlayerPrefsKey.GetGameCurrentExpData()
            + ", bar " + (uifarm.uislider.GetComponent<TweenFill>().enabled ? "moving" : uifarm.uislider.fillAmount.ToString("0.00", CultureInfo.InvariantCulture))
            + (uifarm.labelalarm.activeSelf ? ", alarm" : ""));
        // The farm root goes active before its UI.
        root.SetActive(true);
        ui.SetActive(true);
    }

    [Scene("farmhouse")]
    [Scene("SceneFarmHouse")]
    public static void BuildHouse()
    {
        MainCamera();
        // The UI camera stays inactive until the house is wired.
        GameObject uiCamera = new GameObject("UICamera");
        uiCamera.SetActive(false);
        uiCamera.AddComponent<UICamera>();
        GameObject house = new GameObject("FarmHouse");
        house.SetActive(false);
        house.AddComponent<UIFarmHouse>();
        PlantNum[] plants = new PlantNum[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject go = Child("HousePlant" + (i + 1), house.transform, i * 3 - 3, 0, true);
            plants[i] = go.AddComponent<PlantNum>();
            // Slots are tagged 0, 1 and 2 in build order.
            plants[i].plane_tag = i;
            plants[i].plant = Child("Model", go.transform, 0, 0, true);
            plants[i].uinum = Child("Count", go.transform, 0, 0, true).transform;
            plants[i].uinum.gameObject.AddComponent<UILabel>();
        }
        // Each slot shows its count text, or "hidden" while its model is inactive.
        Show(house, "FarmHouse", () => string.Join(", ", plants.Select(p => p.name + " " + (p.plant.activeSelf ? p.uinum.GetComponent<UILabel>().text : "hidden"))));
        uiCamera.SetActive(true);
        house.SetActive(true);
    }
}
