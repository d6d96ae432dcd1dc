/*
 * Serializable data classes that hold a game's name, version, two flags and a list of name and id
 * entries; GameStatusPrint logs each field and each entry.
 */
using UnityEngine;
[System.Serializable] 
public class GameStatus
{
    public string gameName;
    public string version;
    public bool isStereo ;
    public bool isUseHardWare ;
    public refencenes [] statusList;
    public GameStatus()
    {
        
    }

    public void GameStatusPrint() {
        Debug.Log("gameName = " + gameName);
        Debug.Log("version = " + version);
        Debug.Log("isStereo = " + isStereo);
        Debug.Log("isUseHardWare = " + isUseHardWare);
        // Throws if statusList was never assigned, because foreach does not skip a null array.
        foreach (refencenes r in statusList) {
            Debug.Log("==========r.name =  " + r.name+"      r.id = "+r.id);
        }

    }


}
[System.Serializable] 
public class refencenes
{
    public string name;
    public int id;
    public refencenes()
    {

    }

}
