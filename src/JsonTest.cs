/*
 * Reads Resources/Command.json under the project data path and parses it into a CommanList with
 * JsonUtility; the button handler loads it and prints it when an object comes back.
 */
using UnityEngine;
using System.IO;
public class JsonTest : MonoBehaviour
{
    public JsonTest()
    {
        
    }
    
    public static CommanList LoadJsonFromFile()
    {
        if (!File.Exists(Application.dataPath + "/Resources/Command.json"))
        {
            return null;
        }

        StreamReader r = new StreamReader(Application.dataPath + "/Resources/Command.json");

        if (r == null)
        {
            return null;
        }

        string json = r.ReadToEnd();
        r.Close();
        Debug.Log("json = " + json);

        // An empty file returns null and is never handed to the parser.
        if (json.Length > 0)
        {
            return JsonUtility.FromJson<CommanList>(json);
        }
        else
        {
            return null;
        }
    }
    public void ButtonClicked()
    {

        CommanList item = LoadJsonFromFile();
        if (item != null)
        {
            item.PrintText();
        }
    }
}
