/*
 * On enable, hides itself, shows the assessment panel and, one second later, tells the scene's
 * EnglishDialogue to ask its first question.
 */
using UnityEngine;

public class EnglishStartAssess : MonoBehaviour
{
    public GameObject AssessPanel;

    void OnEnable()
    {
        gameObject.SetActive(false);
        AssessPanel.SetActive(true);

        Invoke("StartAssess", 1f);
    }

    void StartAssess()
    {
        EnglishDialogue dia = FindObjectOfType<EnglishDialogue>();
        dia.Assess();
    }
}
