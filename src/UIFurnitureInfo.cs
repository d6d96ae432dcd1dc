/*
 * Drives the furniture detail panel. ShowFurnitureInfo opens it for one ReplacFurnitureReaction
 * and previews the saved choice, and the left and right buttons cycle through that furniture's
 * entries. For each entry the panel shows either a buy button with the price or a select button.
 * ButtonOk saves the previewed entry and closes the panel, while ButtonBuy spends coins to unlock
 * the entry. Every handler shares replacefurniture and current_tag, so these are set only between
 * ShowFurnitureInfo and HideFurnitureInfo.
 */
using UnityEngine;

/// <summary>
/// 显示家具信息
/// </summary>
public class UIFurnitureInfo : MonoBehaviour
{
    
    public GameObject panelfurniture;
    public UILabel label_name;
    public GameObject backbutton;
    public GameObject buttonbuy;
    public GameObject buttonselect;
   

    /// <summary>
    /// The furniture being shown; null while the panel is closed.
    /// </summary>
    ReplacFurnitureReaction replacefurniture;
    /// <summary>
    /// Index of the entry being previewed, which can differ from the saved selection until
    /// ButtonOk.
    /// </summary>
    int current_tag;


    void Start()
    {

    }

    public void ShowFurnitureInfo(ReplacFurnitureReaction _replacefurniture)
    {
        // The panel does not open while the bathroom's back button is visible.
        if (BathRoomUIControl.instance)
        {
            if (BathRoomUIControl.instance.buttonback.gameObject.activeSelf == true)
            {
                return;
            }
        }

        if (panelfurniture != null)
        {
            panelfurniture.SetActive(true);
        }

        if(UIHUD.instance)
        {
            UIHUD.Hide();
        }

        replacefurniture = _replacefurniture;
        // Starts at the last entry flagged as selected, or at 0 when none is.
        current_tag = 0;
        for (int i = 0; i < replacefurniture.furnituredatas.Length; i++)
        {
            if (replacefurniture.furnituredatas[i].furniture_is_slelect == true)
            {
                current_tag = i;
            }
        }
        // Previews that entry and sets the buy or select button for it.
        ReplaceFurniture();

        if (backbutton)
            backbutton.SetActive(true);
    }

    public void HideFurnitureInfo()
    {
        
        if (panelfurniture != null)
        {
            panelfurniture.SetActive(false);
        }
        if (UIHUD.instance)
        {
            UIHUD.Show();
        }

        // Reapplies the saved selection, discarding any preview not confirmed with ButtonOk.
        replacefurniture.ShowSelecttagObj();
        replacefurniture = null;

        if (backbutton)
            backbutton.SetActive(false);

        if(buttonbuy)
            buttonbuy.SetActive(false);

        if(buttonselect)
            buttonselect.SetActive(false);
    }

    public void ButtonLeft()
    {
        // Wraps around: with 3 entries, index 0 goes to 2.
        current_tag--;
        if (current_tag < 0)
        {
            current_tag = replacefurniture.furnituredatas.Length - 1;
        }
        ReplaceFurniture();
    }

    public void ButtonRight()
    {
        // Wraps around: with 3 entries, index 2 goes back to 0.
        current_tag++;
        if (current_tag > replacefurniture.furnituredatas.Length - 1)
        {
            current_tag = 0;
        }
        ReplaceFurniture();
    }

    void ReplaceFurniture()
    {
        // With no entries, nothing changes, including the buttons and the label.
        if (replacefurniture.furnituredatas.Length > 0)
        {
            // An unlocked entry shows the select button. A locked one shows the buy button, with
            // its price written to a child named Label.
            if (replacefurniture.furnituredatas[current_tag].furniture_is_unlick == true)
            {
                if (buttonbuy)
                    buttonbuy.SetActive(false);
                if (buttonselect)
                    buttonselect.SetActive(true);
            }
            else
            {
                if (buttonbuy)
                {
                    buttonbuy.SetActive(true);
                    buttonbuy.transform.FindChild("Label").GetComponent<UILabel>().text = replacefurniture.furnituredatas[current_tag].furniture_price.ToString();
                }
                if (buttonselect)
                    buttonselect.SetActive(false);
            }


            if (replacefurniture != null)
            {
                replacefurniture.ShowCurrentTagObj(current_tag);
            }
            if (label_name != null)
                label_name.text = replacefurniture.furnituredatas[current_tag].GetFurnitureName();
        }
    }

    public void ButtonOk()
    {
        // Restores the same room state as UIFurnitureButtonCollection.HideFurnitureButton.
        UIMaskEvent.SetFurnitureState(1);

        if(LivingRoomCameraController.main)
            LivingRoomCameraController.main.StopCameraMove(false);

        if (LivingRoomUIController.Instance)
        {
            LivingRoomUIController.Instance.ShowButtons();
        }

        if (KitchenUIController.Instance)
        {
            KitchenUIController.Instance.ShowButtons();
        }

        if (replacefurniture != null)
        {
            // Must run before HideFurnitureInfo, which reapplies the saved selection and clears
            // replacefurniture. Saving first keeps the confirmed entry on screen.
            replacefurniture.SelectCurrentTag(current_tag);
        }

        HideFurnitureInfo();
    }

    public void ButtonBuy()
    {
        FurnitureData data = replacefurniture.furnituredatas[current_tag];
        // Buying needs coins at least equal to the price. For example, 100 coins with a price of
        // 60 leaves 40, and with fewer coins nothing happens.
        if (PlayerPrefsKey.GetGameCoins() >= data.furniture_price)
        {
            PlayerPrefsKey.AddGameCoins(-data.furniture_price);
            data.SetFurnitureIsUnlock();
            // Refreshes the panel so the newly unlocked entry shows the select button instead of
            // buy.
            ReplaceFurniture();
        }
    }
}
