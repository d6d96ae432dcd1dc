using UnityEngine;

/// <summary>
/// One look of a piece of furniture (an asset beside ReplacFurnitureReaction, like the reactions),
/// with its unlocked and selected flags saved per furniture under its name. The asset's own flags
/// are the defaults until something is saved.
/// </summary>
public class FurnitureData : ScriptableObject
{
    public string furniture_name;
    public int furniture_price;
    public Material furniture_material;
    public bool furniture_is_unlick;
    public bool furniture_is_slelect;

    public void Init()
    {
        furniture_is_unlick = PlayerPrefs.GetInt(Key("Unlock"), furniture_is_unlick ? 1 : 0) == 1;
        furniture_is_slelect = PlayerPrefs.GetInt(Key("Select"), furniture_is_slelect ? 1 : 0) == 1;
    }

    public void SetFurnitreIsSelect(bool isSelect)
    {
        furniture_is_slelect = isSelect;
        PlayerPrefs.SetInt(Key("Select"), isSelect ? 1 : 0);
    }

    public void SetFurnitureIsUnlock()
    {
        furniture_is_unlick = true;
        PlayerPrefs.SetInt(Key("Unlock"), 1);
    }

    public string GetFurnitureName()
    {
        return furniture_name;
    }

    string Key(string flag)
    {
        return "Furniture_" + furniture_name + "_" + flag;
    }
}
