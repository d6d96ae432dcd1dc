/*
 * Spawns the player model when the scene starts, choosing it from the application's product name.
 * The first animal name found in Application.productName picks a prefab path under SmallGamePlayer
 * in a Resources folder, and a name with no match falls back to Labrador. The prefab is
 * instantiated as a child of this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadPlayer : MonoBehaviour {

    //---------------------------- Game form Scence ---------------------------------
    //--------------------------- Function --------------------------------
    #region Unity function
    void Start () {
        string applicationName = null;
        applicationName = Application.productName;
        string s_player;
        // Checks run top to bottom and are case-sensitive, so "Cat Lion" picks Cat, while "cat"
        // matches nothing and gets Labrador.
        if (applicationName.Contains("Basset")) {
            s_player = "SmallGamePlayer/Basset";
        }else if (applicationName.Contains("Bear")) {
            s_player = "SmallGamePlayer/Bear";
        }else if (applicationName.Contains("Cat")) {
            s_player = "SmallGamePlayer/Cat";
        }else if (applicationName.Contains("Chihuahua")) {
            s_player = "SmallGamePlayer/Chihuahua";
        }else if (applicationName.Contains("Dalmatian")) {
            s_player = "SmallGamePlayer/Dalmatian";
        }else if (applicationName.Contains("Giraffe")) {
            s_player = "SmallGamePlayer/Giraffe";
        }else if (applicationName.Contains("Labrador")) {
            s_player = "SmallGamePlayer/Labrador";
        }else if (applicationName.Contains("Lion")) {
            s_player = "SmallGamePlayer/Lion";
        }else if (applicationName.Contains("Poodle")) {
            s_player = "SmallGamePlayer/Poodle";
        }else if (applicationName.Contains("Seal")) {
            s_player = "SmallGamePlayer/Seal";
        } else {
            s_player = "SmallGamePlayer/Labrador";
        }

        // Resources.Load gives null when nothing is at the path, and the cast gives null for a
        // non-GameObject asset.
        GameObject playerPrefab = Resources.Load(s_player) as GameObject;
        GameObject player = Instantiate(playerPrefab);
        // The player is placed at this object's position with its rotation reset locally.
        player.transform.parent = transform;
        player.transform.localPosition = Vector3.zero;
        player.transform.localRotation = Quaternion.identity;
    }
    #endregion
}
