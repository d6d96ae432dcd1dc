/*
 * Tells stories sentence by sentence for the story action. doAction picks a random story, splits
 * its text at full stops into a sentence list and speaks the title; TellNext, subscribed to the
 * static TextToSpeech.tellnextstroy event, speaks the next sentence each time it runs and advances
 * a cursor. After the last sentence it unsubscribes, resumes listening and schedules a return to
 * idle 30 seconds later, which StopInvokeSetIdle can cancel. Next switches to the following story,
 * and StopAll in TallStory status silences speech and drops the subscription.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TallStory : BaseActionDefinition
{
    private const string TAG = "[TallStory]: ";
    /// <summary>
    /// Each entry supplies a name, spoken as the title, and the story text.
    /// </summary>
    public List<StoryData> storysList;
    
    private int currentStoryIndex;
    private string currentStoryName;
    private string currentStoryContent;
    private string[] tempstory;
    /// <summary>
    /// Only '.' splits sentences, so a sentence ending in ! or ? merges with the next one.
    /// </summary>
    private char[] mSentenceSeparators = new char[] { '.', };
    /// <summary>
    /// Sentences of the current story; tellListIndex is the next one to speak.
    /// </summary>
    List<string> story = new List<string>();
    private int tellListIndex;

    // Use this for initialization
    void Start()
    {
        PlayerListenController.StopAll += stopAll;
    }

    void OnDestroy()
    {
        PlayerListenController.StopAll -= stopAll;
    }

    public override void doAction()
    {
        Debug.Log("[TallStory]: ---------doAction----------");
        ListionController.isDoAction = true;
        ListionController.SetStopButtonState(true);
        ListionController.behaviour.stateMachine.SetVariable("Reply", 3);
        // With no stories, Reply stays at 3 and nothing is spoken.
        if (storysList.Count > 0)
        {
            if (story.Count > 0)
            {
                story.Clear();
            }
            tellListIndex = 0;
            currentStoryIndex = UnityEngine.Random.Range(0, storysList.Count);
            // A story still being told is replaced, keeping a single subscription.
            TextToSpeech.tellnextstroy -= TellNext;
            TellAStory();
        }
    }

    void TellAStory()
    {
        Debug.Log("[TallStory]: --TellAStory--------");
        // TellNext is hooked before the title is spoken, so the first tellnextstroy after that
        // speaks sentence 0.
        TextToSpeech.tellnextstroy += TellNext;
        currentStoryName = storysList[currentStoryIndex].name;
        currentStoryContent = storysList[currentStoryIndex].story;
        // Split leaves an empty piece after a final full stop, which is dropped; for example "A
        // cat. A dog." gives "A cat" and " A dog", leading space kept.
        tempstory = currentStoryContent.Split(mSentenceSeparators);
        foreach (string item in tempstory)
        {
            if (!string.IsNullOrEmpty(item))
            {
                story.Add(item);
            }
        }
        Debug.Log("[TallStory]:  currentStoryName = " + currentStoryName);
        ListionController.SpeekOut(currentStoryName, true, ListionController.storyId);
    }

    void TellNext()
    {
        Debug.Log("[TallStory]: tellListIndex = " + tellListIndex);
        // With n sentences, calls 1 to n speak them and call n+1 ends the story.
        if (tellListIndex < story.Count)
        {
            Debug.Log("[TallStory]: --TellNext--tell------" + story[tellListIndex]);
            ListionController.SpeekOut(story[tellListIndex], true, ListionController.storyId);
            tellListIndex++;
        }
        else
        {
            Debug.Log("[TallStory]: --TellNext--End------");
            ListionController.isDoAction = true;
            ListionController.isDoAction = false;
            // Unsubscribing keeps later TTS events from calling TellNext once the story is over.
            TextToSpeech.tellnextstroy -= TellNext;
            ListionController.EndOfAction();
            Invoke("SetIdleState", 30.0f);
        }
    }

    public void Next()
    {
        // Wraps to the first story after the last; with three stories, index 2 moves to 0.
        currentStoryIndex++;
        if (currentStoryIndex >= storysList.Count)
        {
            currentStoryIndex = 0;
        }
        if (story.Count > 0)
        {
            story.Clear();
        }
        tellListIndex = 0;
        // Removed first because TellAStory adds it again, keeping a single subscription.
        TextToSpeech.tellnextstroy -= TellNext;
        TellAStory();
    }

    public override void doMethodByName(string name)
    {
        // Marks the controller busy before the delayed call runs.
        ListionController.isDoAction = true;
        Invoke(name, 0.5f);
    }

    public void forceStopSpeech()
    {
        // Under Baidu STT, empty speech is sent to TTS to end the current sentence.
        if (ListionController._micctl.currentSttType == AIGLMicController.STTType.BaiduSTT)
        {
            ListionController.TTS.SpeakOut(string.Empty, "Empty");
        }
        ListionController.EndOfAction();
        TextToSpeech.tellnextstroy -= TellNext;
        // Clears every pending invoke, including a delayed SetIdleState or sub-action.
        CancelInvoke();
    }
    void stopAll()
    {
        if (ListionController.currentStatus == PlayerListenStatus.TallStory)
        {
            print("[TallStory]: Story_stopAll");
            ListionController.isDoAction = false;
            forceStopSpeech();
        }
    }

    /// <summary>
    /// Logs each piece of the first story's split between markers, showing leading and trailing
    /// whitespace; storysList must not be empty.
    /// </summary>
    public void SpliteStory()
    {
        string story = storysList[0].story;
        string[] items = story.Split(mSentenceSeparators);
        foreach (var item in items)
        {
            print("  item =" + item + "aaa");
        }
    }
    public override void SetIdleState()
    {
        ListionController.behaviour.stateMachine.SetVariable("Reply", 0);
        ListionController.SetStopButtonState(false);
    }

    public override void StopInvokeSetIdle()
    {
        CancelInvoke("SetIdleState");
    }
}
