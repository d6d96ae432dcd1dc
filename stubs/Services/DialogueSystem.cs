// Stand-in for Pixel Crushers' Dialogue System DialogueManager: stopping a conversation is printed and counted.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class DialogueManager : MonoBehaviour
    {
        public static int ConversationsStopped { get; private set; }

        static DialogueManager() { EngineHost.OnReset += () => ConversationsStopped = 0; }

        public static void StopConversation()
        {
            ConversationsStopped++;
            Debug.Log("[Dialogue] conversation stopped");
        }
    }
}
