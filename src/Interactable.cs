using UnityEngine;

public class Interactable : MonoBehaviour
{
    public Transform interactionLocation;
    public ReactionCollection defaultReactionCollection;

    public void Interact() 
	{
        #if !UNITY_WEBGL
        if (UIMaskEvent.IsMouseOverUI)
        {
            return;
        }
        #endif
        if (LivingRoomCameraController.isDrag == true)
        {
            return;
        }

        if (UIMaskEvent.IsCognizeUIShow)
        {
            return;
        }

        SoundControl sSoundControl = FindObjectOfType<SoundControl>();
        if (sSoundControl && sSoundControl.IsDance)
        {
            return;
        }

        if (KitchenUIController.Instance)
        {
            KitchenUIController.Instance.HideButtons();
        }
        if (LivingRoomUIController.Instance)
        {
            LivingRoomUIController.Instance.HideButtons();
        }

        UIMaskEvent.SetFurnitureState(0);
        defaultReactionCollection.React();

        if(LivingRoomCameraController.main)
            LivingRoomCameraController.main.StopCameraMove(true);
    }
}
