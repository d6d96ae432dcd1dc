using UnityEngine;

/// <summary>
/// The farm: its fields and plant prefabs, the seed the player picked, the taps on the fields
/// (select, plant, care, sell, coins), and the progress bar and alarms of the farm UI.
/// </summary>
public class Farm : MonoBehaviour
{
    const int Stages = 4;

    /// <summary>
    /// The prefab of plant tag t at growth stage s is plants[t * 4 + s].
    /// </summary>
    public GameObject[] plants;
    public FarmField[] fields;
    /// <summary>
    /// The first unlockedFields fields are open, the others show their lock.
    /// </summary>
    public int unlockedFields = 1;
    /// <summary>
    /// Where the seed starts its flight to the field, in the fields' parent space.
    /// </summary>
    public Vector3 seedStart;

    int currentPlantTag = -1;
    // Per field: 0 empty, else 1 + stage * 2, plus 1 while it asks for care.
    int[] states;
    UIFarm uifarm;

    void Start()
    {
        uifarm = FindObjectOfType<UIFarm>();
        states = new int[fields.Length];
        for (int i = 0; i < fields.Length; i++)
        {
            fields[i].SetFieldIsUnLock(i < unlockedFields);
            fields[i].InitField();
        }
    }

    public void SetCurrentPlantTag(int tag)
    {
        currentPlantTag = tag;
    }

    /// <summary>
    /// The player's experience (the pet's, saved under PlayerPrefsKey). The farm UI shows no exp,
    /// so changeUi (false at every call) has nothing more to refresh here. PLayerStateManager lives in
    /// GameScene (its exp change is private) and reads the saved exp in its Awake when the player returns.
    /// </summary>
    public void ChangeCurrentExp(float exp, bool changeUi)
    {
        PlayerPrefsKey.SetGameCurrentExpData(PlayerPrefsKey.GetGameCurrentExpData() + exp);
    }

    /// <summary>
    /// The prefab of the plant's growth stage.
    /// </summary>
    public GameObject GetPlant(int plantTag, int plantType)
    {
        return plants[plantTag * Stages + plantType];
    }

    void Update()
    {
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            Tap(hit.collider.gameObject);
        }
        bool changed = false;
        for (int i = 0; i < fields.Length; i++)
        {
            int state = State(fields[i]);
            if (state == states[i])
            {
                continue;
            }
            changed = true;
            states[i] = state;
            if (uifarm && state == 1 + (Stages - 1) * 2)
            {
                uifarm.CanBeGrow();
            }
            else if (uifarm && state > 0 && state % 2 == 0)
            {
                uifarm.CanBeReclanimed();
            }
        }
        if (changed && uifarm)
        {
            uifarm.ChangeProgress(Progress());
        }
    }

    /// <summary>
    /// The mean growth of the planted fields, 1 when every plant is grown, 0 with none planted.
    /// </summary>
    float Progress()
    {
        int used = 0, stages = 0;
        foreach (int state in states)
        {
            if (state > 0)
            {
                used++;
                stages += (state - 1) / 2;
            }
        }
        return used == 0 ? 0f : stages / (float)(used * (Stages - 1));
    }

    static int State(FarmField field)
    {
        if (!field.GetFieldIsUse())
        {
            return 0;
        }
        bool asks = field.objwater.activeSelf || field.objfertilization.activeSelf || field.objinsecticide.activeSelf || field.objsunlight.activeSelf;
        return 1 + PlayerPrefsKey.GetFameTypeNum(field.name) * 2 + (asks ? 1 : 0);
    }

    void Tap(GameObject hit)
    {
        foreach (FarmField field in fields)
        {
            if (hit == field.objsell)
            {
                field.SellThePlant();
                return;
            }
            if (System.Array.IndexOf(field.coins, hit) >= 0)
            {
                field.ClickCoin(hit);
                return;
            }
        }
        FarmField tapped = hit.GetComponent<FarmField>();
        if (!tapped || !tapped.GetFieldIsUnLock())
        {
            return;
        }
        foreach (FarmField field in fields)
        {
            if (field != tapped)
            {
                field.CleanFarmField();
            }
        }
        tapped.SelectFarmField();
        if (!tapped.GetFieldIsUse())
        {
            if (currentPlantTag >= 0)
            {
                tapped.FieldToFarming(currentPlantTag, seedStart);
            }
        }
        else if (tapped.objwater.activeSelf)
        {
            tapped.PlantToWatering();
        }
        else if (tapped.objfertilization.activeSelf)
        {
            tapped.PlantToFertilization();
        }
        else if (tapped.objinsecticide.activeSelf)
        {
            tapped.PlantToInsecticide();
        }
        else if (tapped.objsunlight.activeSelf)
        {
            tapped.PlantToSunlight();
        }
    }
}
