/*
 * Data sent with Salsa_OnTalkStatusChanged: the source component, the GameObject name, the talking
 * state and the clip name.
 */
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    public class SalsaStatus
    {
        public Object instance { get; set; }

        public string talkerName { get; set; }

        public bool isTalking { get; set; }

        public string clipName { get; set; }
    }
}
