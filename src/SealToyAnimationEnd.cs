using UnityEngine;

public class SealToyAnimationEnd : MonoBehaviour
{
    SealAnimatedToysControler chihuahuatoyscontroller;
    public string alphabet;

    void Start()
    {
        chihuahuatoyscontroller = FindObjectOfType<SealAnimatedToysControler>();
    }
    public void EndAnimation()
    {
        // alphabet is passed as is; only "B" brings up the fish.
        chihuahuatoyscontroller.HideAction(alphabet);
    }
}
