using UnityEngine;
using DG.Tweening;

public class MoveDalmatianProps : MonoBehaviour
{
    /// <summary>
    /// The action whose props are moving.
    /// </summary>
    public int MoveType;
    /// <summary>
    /// The prop and its path for each action (index ActionType - 1); actions without a prop leave it empty.
    /// </summary>
    public Transform[] Props;
    public DOTweenPath[] Paths;
    private Vector3[] startPositions;

    void Awake()
    {
        startPositions = new Vector3[Props.Length];
        for (int i = 0; i < Props.Length; i++)
            if (Props[i])
                startPositions[i] = Props[i].position;
    }

    public void StartMove(int type)
    {
        // A press of the action already moving keeps its prop going.
        if (type == MoveType || type > Props.Length || !Props[type - 1])
            return;
        MoveType = type;
        Transform prop = Props[type - 1];
        prop.gameObject.SetActive(true);
        prop.position = startPositions[type - 1];
        prop.DOPath(Paths[type - 1].wps.ToArray(), 1.5f, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetDelay(0.5f).SetAutoKill().OnComplete(StopMove);
    }

    public void StopMove()
    {
        if (MoveType > 0)
        {
            Transform prop = Props[MoveType - 1];
            prop.DOKill();
            prop.gameObject.SetActive(false);
            MoveType = 0;
        }
    }
}
