/*
 * Tells the scene's SealAnimatedToysControler that this toy's animation ended, passing its letter.
 */
using UnityEngine;

public class SealToyAnimationEnd : MonoBehaviour
{
    SealAnimatedToysControler sealtoyscontroller;
    public string alphabet;

    void Start()
    {
        sealtoyscontroller = FindObjectOfType<SealAnimatedToysControler>();
    }
    public void EndAnimation()
    {
        sealtoyscontroller.HideAction(alphabet);
    }
}
