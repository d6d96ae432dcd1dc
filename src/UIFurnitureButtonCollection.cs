/*
 * Keeps the furniture buttons that registered themselves and shows or hides them together. Hiding
 * also closes the info panel and restores the room state that Interactable.Interact changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFurnitureButtonCollection : MonoBehaviour {

    List<UIFurnitureButton> furniturebutton = new List<UIFurnitureButton>();
    public UIFurnitureInfo uifurnitureinfo;
    // Use this for initialization
    void Start()
    {
       
    }

    public void ShowFurnitureButton()
    {
        foreach (var button in furniturebutton)
        {
            button.ShowFurnitureButton();
        }
       
    }

    public void HideFurnitureButton()
    {
        foreach (var button in furniturebutton)
        {
            button.HideFurnitureButton();
        }

        // uifurnitureinfo must be assigned and must have a furniture open, since HideFurnitureInfo
        // uses its current reaction.
        uifurnitureinfo.HideFurnitureInfo();

        if (LivingRoomUIController.Instance)
        {
            LivingRoomUIController.Instance.ShowButtons();
        }

        if (KitchenUIController.Instance)
        {
            KitchenUIController.Instance.ShowButtons();
        }

        // State 1 and StopCameraMove(false) undo the state 0 and StopCameraMove(true) set by
        // Interactable.Interact.
        UIMaskEvent.SetFurnitureState(1);

        if(LivingRoomCameraController.main)
            LivingRoomCameraController.main.StopCameraMove(false);
    }

    public void AddFurnitureButton(UIFurnitureButton _furniturebutton)
    {
        if (furniturebutton == null)
        {
            furniturebutton = new List<UIFurnitureButton>();
        }
        // Duplicates are not filtered, so a button added twice is toggled twice.
        furniturebutton.Add(_furniturebutton);
    }
}
