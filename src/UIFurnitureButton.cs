/*
 * Screen-space button tied to one ReplacFurnitureReaction. That reaction clones and initializes
 * it, and the button places itself over the furniture and registers with its parent collection. A
 * click opens the furniture info panel through the reaction.
 */
using UnityEngine;

public class UIFurnitureButton : MonoBehaviour
{
    ReplacFurnitureReaction replacefurniture;

    /// <summary>
    /// 初始化家具button
    /// </summary>
    /// <param name="_replacefurniture"></param>
    public void InitFurnitureButton(ReplacFurnitureReaction _replacefurniture)
    {
        replacefurniture = _replacefurniture;

        // The world position is mapped to screen pixels with the main camera and then back to
        // world space with the UI camera, so the button lands over the furniture. It is computed
        // once and does not follow later camera moves.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(_replacefurniture.replacefurnitureparent.transform.position);

        transform.position = UICamera.mainCamera.ScreenToWorldPoint(screenPos);

        // Reparenting kept the clone's world scale, and this makes it match its parent instead.
        transform.localScale = new Vector3(1, 1, 1);

        // The parent must carry a UIFurnitureButtonCollection.
        transform.parent.GetComponent<UIFurnitureButtonCollection>().AddFurnitureButton(this);
    }

    public ReplacFurnitureReaction GetReplaceFurnitureReaction()
    {
        if (replacefurniture)
        {
            return replacefurniture;
        }
        return null;
    }

    public void ButtonClick()
    {
        if (replacefurniture)
        {
            // Reaction.React runs ImmediateReaction at once, which opens the info panel for this
            // furniture.
            replacefurniture.React(this);
        }
    }

    public void ShowFurnitureButton()
    {
      
        gameObject.SetActive(true);

    }

    public void HideFurnitureButton()
    {
        
        gameObject.SetActive(false);
    }
}
