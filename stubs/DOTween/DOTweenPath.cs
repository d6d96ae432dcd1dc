// Stand-in for DOTween Pro's DOTweenPath component (Demigiant): a waypoint path tween made on Awake.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public float duration = 1f;
        public bool autoPlay = true;
        public List<Vector3> wps = new List<Vector3>();
        public Tween tween;

        void Awake()
        {
            tween = transform.DOPath(wps.ToArray(), duration, PathType.CatmullRom, PathMode.Full3D);
            tween.playing = autoPlay;
        }
    }
}
