/*
 * Steps the visible carrot from the first to the second to the third, or hides all three. Each
 * step hides only the one before it, so calls must follow that order.
 */
using UnityEngine;

public class GiraffeCarrotAnim : MonoBehaviour {
    public GameObject carrot1;
    public GameObject carrot2;
    public GameObject carrot3;

    public void ShowCarrot2()
    {
        carrot1.SetActive(false);
        carrot2.SetActive(true);
    }

    public void ShowCarrot3()
    {
        carrot2.SetActive(false);
        carrot3.SetActive(true);
    }
    public void HideAllCarrot()
    {
        carrot1.SetActive(false);
        carrot2.SetActive(false);
        carrot3.SetActive(false);
    }
}
