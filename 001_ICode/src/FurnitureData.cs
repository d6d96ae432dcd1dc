using UnityEngine;

/// <summary>
/// One look of a piece of furniture (an asset beside ReplacFurnitureReaction, like the reactions),
/// with its unlocked and selected flags saved per furniture.
/// </summary>
public class FurnitureData : ScriptableObject
{
    public int furniture_price;
    public Material furniture_material;
    public bool furniture_is_unlick;
    public bool furniture_is_slelect;

    public void Init()
    {
        throw new System.NotImplementedException();
    }

    public void SetFurnitreIsSelect(bool isSelect)
    {
        throw new System.NotImplementedException();
    }

    public string GetFurnitureName()
    {
        throw new System.NotImplementedException();
    }
}
