/*
 * Connects the chat action to a chatbot component and passes questions to it, returning its answer
 * as text. The bot is found once in Start and used by SendQuestionToBot. doAction sets the state
 * machine's Reply variable to 1, and SetIdleState sets it back to 0.
 */
using UnityEngine;

public class Chat : BaseActionDefinition
{
    private ChatWindowExampleMobileWeb chatBot;
    // Use this for initialization
    void Start()
    {
        // The shared flag makes a second Chat component reuse the existing bot object instead of
        // initialising the bot again.
        if (!PlayerPrefsKey.isBotInited)
        {
            chatBot = Singleton<ChatWindowExampleMobileWeb>.Instance;
            chatBot.InitBot();
            PlayerPrefsKey.isBotInited = true;
        }
        else
        {
            chatBot = FindObjectOfType<ChatWindowExampleMobileWeb>();
        }
    }

    public string SendQuestionToBot(string question)
    {
        return chatBot.SendQuestionToRobot(question);
    }

    public override void doAction()
    {
        Debug.Log("---------Chat----------");
        ListionController.isDoAction = true;
        ListionController.behaviour.stateMachine.SetVariable("Reply", 1);
    }

    public override void doMethodByName(string name)
    {
        // The named method runs half a second later through Unity's Invoke, so it must name a
        // method on this component.
        Invoke(name, 0.5f);
    }

    void stopAll()
    {
        if (ListionController.currentStatus == PlayerListenStatus.Chat)
        {
            print("Chat_stopAll");
            ListionController.isDoAction = false;
            Stop();
        }
    }
    public void Stop()
    {
        // Stops chat speech by sending an empty string to TTS.
        ListionController.TTS.SpeakOut(string.Empty, "test-utteranceId");
    }
    public override void SetIdleState()
    {
        ListionController.behaviour.stateMachine.SetVariable("Reply", 0);
    }
}
