/*
 * Drives a blend-shape mouth from audio. A coroutine samples the AudioSource spectrum every
 * audioUpdateDelay seconds and stores the mean of 64 bins in average. LateUpdate reads that value
 * each frame, picks Rest, Small, Medium or Large by the three triggers, and steps the three shape
 * values with SalsaUtility.LerpRangeOfMotion. While lockShapes holds, it writes them to the
 * SkinnedMeshRenderer. LateUpdate also sets isTalking from the source's playing state and, with
 * broadcast on, sends a SalsaStatus to the receivers when it changes. average and
 * updateSampleDelay are the state the coroutine and LateUpdate share.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    /// <summary>
    /// Blend-shape mouth: each frame the three mouth shapes move toward the level chosen by the
    /// latest sample.
    /// </summary>
    [AddComponentMenu("Crazy Minnow Studio/Salsa3D")]
    [RequireComponent(typeof(AudioSource))]
    public class Salsa3D : MonoBehaviour
    {
        /// <summary>
        /// Each Awake overwrites this, so with several Salsa3D components it refers to the one that
        /// woke last.
        /// </summary>
        public static Salsa3D instance;
        
        public SkinnedMeshRenderer skinnedMeshRenderer;
        public SkinnedMeshRenderer prevSkinnedMeshRenderer;
        public bool getSkndMshRndr = false;
        public AudioSource audioSrc;
        public AudioClip audioClip;
        /// <summary>
        /// Holds the weights copied from the running values each frame; LateUpdate also checks them
        /// to decide whether writing must go on after the audio stops.
        /// </summary>
        public SalsaBlendAmounts sayAmount = new SalsaBlendAmounts();
        public string[] blendShapes;
        /// <summary>
        /// Blend shape indices on the mesh. All three start at 0, so until they are set every
        /// weight goes to shape 0, and the large weight, written last, is the one it keeps.
        /// </summary>
        public int saySmallIndex;
        public int sayMediumIndex;
        public int sayLargeIndex;
        
        public bool isTalking;
        public bool prevIsTalking;
        public bool broadcast;
        public bool expandBroadcast;
        public GameObject[] broadcastReceivers;

        public bool propagateToChildren;
        /// <summary>
        /// Written only by the sampling coroutine but read every frame, so LateUpdate keeps
        /// stepping toward the same level for the whole delay between samples.
        /// </summary>
        public float average;
        public string say;
        public int sayIndex;

        /// <summary>
        /// Weight units added or removed per LateUpdate call, so the blend rate follows the frame
        /// rate; at 10 a shape goes from 0 to 100 in 10 frames.
        /// </summary>
        [Range(0, 100)] public float blendSpeed = 10;
        [Range(0, 100)] public float rangeOfMotion = 100;
        [Range(0.0001f, 0.012f)] public float saySmallTrigger = 0.0005f;
        [Range(0.0001f, 0.012f)] public float sayMediumTrigger = 0.003f;
        [Range(0.0001f, 0.012f)] public float sayLargeTrigger = 0.0055f;
        [Range(0.01f, 1f)] public float audioUpdateDelay = 0.08f;
        public int broadcastReceiversCount = 1;

        private int sampleSize = 64;
        private WaitForSeconds updateSampleDelay;
        /// <summary>
        /// Starts at 0, so with a delay of at least 0.01 the first LateUpdate rebuilds the wait
        /// object that Awake made.
        /// </summary>
        public float prevAudioUpdateDelay;
        private float[] sample;
        /// <summary>
        /// Cleared once the source has stopped and the stored average has reached 0, which leaves
        /// average free to be set from outside until the source plays again.
        /// </summary>
        bool writeAverage = true;
        
        /// <summary>
        /// Running weights kept between frames, each held within 0..rangeOfMotion by
        /// LerpRangeOfMotion.
        /// </summary>
        float saySmallValue;
        float sayMediumValue;
        float sayLargeValue;
        /// <summary>
        /// Kept true while talking, and afterwards until every shape has blended back to 0, so
        /// weights are only written while needed.
        /// </summary>
        bool lockShapes;

        private void Reset()
        {
            if (!skinnedMeshRenderer)
            {
                skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
            }
            if (!audioSrc)
            {
                audioSrc = FindAudioSource();
            }
        }

        private void Awake()
        {
            instance = this;

            prevIsTalking = isTalking;
            if (audioSrc)
            {
                if (audioSrc.clip == null && audioClip != null)
                {
                    audioSrc.clip = audioClip;
                }
                if (audioSrc.clip != null && audioClip == null)
                {
                    audioClip = audioSrc.clip;
                }
                if (audioSrc.playOnAwake) audioSrc.Play();
            }

            // Unity's GetSpectrumData needs a power-of-two array length from 64 to 8192; 64 is the
            // smallest allowed.
            sample = new float[sampleSize];
            updateSampleDelay = new WaitForSeconds(audioUpdateDelay);
        }

        void OnEnable()
        {
            if (!audioSrc)
            {
                audioSrc = FindAudioSource();
            }
            // Deactivation stops the sampling, so it starts again each time it is enabled; one left
            // running by disabling only the component is stopped first.
            StopAllCoroutines();
            StartCoroutine(UpdateSample());
        }

        void LateUpdate()
        {
            if (prevIsTalking != isTalking)
            {
                prevIsTalking = isTalking;
                // Sees the isTalking value set on the previous frame, so receivers are told one
                // frame after the source starts or stops.
                if (broadcast) TalkStatusChanged();
            }

            // Only the matching shape increments; the others decrement. Rest decrements all three,
            // which eases the mouth closed.
            if (average < saySmallTrigger)
            {
                say = "Rest";
                sayIndex = 0;
                saySmallValue = SalsaUtility.LerpRangeOfMotion(saySmallValue, blendSpeed, rangeOfMotion, SalsaUtility.BlendDirection.Decrement);
                sayMediumValue = SalsaUtility.LerpRangeOfMotion(sayMediumValue, blendSpeed, rangeOfMotion, SalsaUtility.BlendDirection.Decrement);
                sayLargeValue = SalsaUtility.LerpRangeOfMotion(sayLargeValue, blendSpeed, rangeOfMotion, SalsaUtility.BlendDirection.Decrement);
            }
            else if (average < sayMediumTrigger)
            {
                say = "Small";
                sayIndex = 1;
                // For example, with the defaults an average of 0.002 gives Small: at speed 10 and
                // range 100, a small value of 40 rises to 50 while a medium value of 30 falls to
                // 20.
                saySmallValue = SalsaUtility.LerpRangeOfMotion(saySmallValue, blendSpeed, rangeOfMotion, SalsaUtility.BlendDirection.Increment);
                sayMediumValue = SalsaUtility.LerpRangeOfMotion(sayMediumValue, blendSpeed, rangeOfMotion, SalsaUtility.BlendDirection.Decrement);
                sayLargeValue = SalsaUtility.LerpRangeOfMotion(sayLargeValue, blendSpeed, rangeOfMotion, SalsaUtility.BlendDirection.Decrement);
            }
            else if (average < sayLargeTrigger)
            {
                say = "Medium";
                sayIndex = 2;
                saySmallValue = SalsaUtility.LerpRangeOfMotion(saySmallValue, blendSpeed, rangeOfMotion, SalsaUtility.BlendDirection.Decrement);
                sayMediumValue = SalsaUtility.LerpRangeOfMotion(sayMediumValue, blendSpeed, rangeOfMotion, SalsaUtility.BlendDirection.Increment);
                sayLargeValue = SalsaUtility.LerpRangeOfMotion(sayLargeValue, blendSpeed, rangeOfMotion, SalsaUtility.BlendDirection.Decrement);
            }
            else
            {
                say = "Large";
                sayIndex = 3;
                saySmallValue = SalsaUtility.LerpRangeOfMotion(saySmallValue, blendSpeed, rangeOfMotion, SalsaUtility.BlendDirection.Decrement);
                sayMediumValue = SalsaUtility.LerpRangeOfMotion(sayMediumValue, blendSpeed, rangeOfMotion, SalsaUtility.BlendDirection.Decrement);
                sayLargeValue = SalsaUtility.LerpRangeOfMotion(sayLargeValue, blendSpeed, rangeOfMotion, SalsaUtility.BlendDirection.Increment);
            }

            // The values are stored even while lockShapes is false, so sayAmount always shows the
            // current blend.
            sayAmount.saySmall = saySmallValue;
            sayAmount.sayMedium = sayMediumValue;
            sayAmount.sayLarge = sayLargeValue;

            // Blend shape indices must be valid for the mesh; AutoLinkMouth can set them.
            if (skinnedMeshRenderer && lockShapes)
            {
                // lockShapes is set further down, so these writes use the previous frame's
                // decision and the first frame of speech is not written.
                skinnedMeshRenderer.SetBlendShapeWeight(saySmallIndex, sayAmount.saySmall);
                skinnedMeshRenderer.SetBlendShapeWeight(sayMediumIndex, sayAmount.sayMedium);
                skinnedMeshRenderer.SetBlendShapeWeight(sayLargeIndex, sayAmount.sayLarge);
            }

            // With no source, isTalking keeps its last value, and lockShapes below follows it.
            if (audioSrc) 
            {
                if (audioSrc.isPlaying)
                {
                    isTalking = true;
                }
                else
                {
                    isTalking = false;
                }
            }

            if (isTalking)
            {
                lockShapes = true;
            }
            else
            {
                lockShapes = false;
                // Keeps writing after the audio stops so the shapes finish easing to 0 and are not
                // left frozen half open.
                if (sayAmount.saySmall > 0 || sayAmount.sayMedium > 0 || sayAmount.sayLarge > 0)
                {
                    // For example, a medium weight of 30 at speed 10 keeps writing for three more
                    // frames until it reaches 0.
                    lockShapes = true;
                }
            }

            if (prevAudioUpdateDelay != audioUpdateDelay)
            {
                // The running coroutine picks up the new wait object at its next yield.
                updateSampleDelay = new WaitForSeconds(audioUpdateDelay);
                prevAudioUpdateDelay = audioUpdateDelay;
            }
        }

        void TalkStatusChanged()
        {
            SalsaStatus salsaStatus = new SalsaStatus();
            salsaStatus.instance = this;
            salsaStatus.talkerName = gameObject.name;
            salsaStatus.isTalking = isTalking;
            // Broadcasting needs a source with a clip assigned, because the clip name is read
            // here.
            salsaStatus.clipName = audioSrc.clip.name;

            // broadcastReceivers must be assigned before a broadcast; an empty array sends
            // nothing.
            if (broadcastReceivers.Length > 0)
            {
                // Grows broadcastReceiversCount to the array length; it is never shrunk here.
                if (broadcastReceivers.Length > broadcastReceiversCount)
                {
                    broadcastReceiversCount = broadcastReceivers.Length;
                }

                if (propagateToChildren)
                {
                    for (var i = 0; i < broadcastReceivers.Length; i++)
                    {
                        broadcastReceivers[i].BroadcastMessage("Salsa_OnTalkStatusChanged", salsaStatus, SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    for (var i = 0; i < broadcastReceivers.Length; i++)
                    {
                        broadcastReceivers[i].SendMessage("Salsa_OnTalkStatusChanged", salsaStatus, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        /// <summary>
        /// Same sampling as the 2D version, but the shape is chosen in LateUpdate from the stored
        /// average.
        /// </summary>
        private IEnumerator UpdateSample()
        {
            // Runs until the component is disabled or OnEnable stops it; each pass takes one
            // sample and then waits.
            while (true)
            {
                // This local shadows the field and holds the sum of the bins; the field gets the
                // mean only when writeAverage allows.
                var average = 0.0f;
                if (audioSrc)
                {
                    if (audioSrc.isPlaying)
                    {
                        // Reads channel 0 only, with a Hanning window, into the reused sample
                        // buffer.
                        audioSrc.GetSpectrumData(sample, 0, FFTWindow.Hanning);
                    }
                    else
                    {
                        Array.Clear(sample, 0, sample.Length);
                    }
                }

                for (var i = 0; i < sample.Length; i++)
                {
                    average += sample[i];
                }
                
                if (audioSrc)
                {
                    // Traced after a stop: the next pass clears the bins and writes an average of
                    // 0, and the pass after that finds 0 stored and stops writing.
                    if (!audioSrc.isPlaying && this.average == 0)
                    {
                        writeAverage = false;
                    }
                    if (audioSrc.isPlaying)
                    {
                        writeAverage = true;
                    }
                }

                if (writeAverage)
                {
                    this.average = 0;
                    // For example, bins summing to 0.032 give 0.0005, which equals the default
                    // small trigger; the checks use a strict less-than, so that counts as Small,
                    // not Rest.
                    this.average = average / sampleSize;
                }
                yield return updateSampleDelay;
            }
        }

        public void GetBlendShapes()
        {
            if (skinnedMeshRenderer)
            {
                // Reads names from the shared mesh and replaces the whole array, sized to the
                // current blend shape count.
                blendShapes = new string[skinnedMeshRenderer.sharedMesh.blendShapeCount];
                for (var i = 0; i < blendShapes.Length; i++)
                {
                    blendShapes[i] = skinnedMeshRenderer.sharedMesh.GetBlendShapeName(i);
                }
            }
        }

        /// <summary>
        /// Matches shape names by a case-insensitive prefix: says, saym or sayl. When several names
        /// match a prefix, the last one wins. Names shorter than 4 characters are skipped.
        /// </summary>
        public void AutoLinkMouth()
        {
            if (skinnedMeshRenderer)
            {
                if (blendShapes == null)
                {
                    // A list already present is reused as it is, even if the renderer's mesh has
                    // changed since it was read.
                    GetBlendShapes();
                }
                for (var i = 0; i < blendShapes.Length; i++)
                {
                    // The length check is needed because Substring(0, 4) throws on shorter
                    // strings.
                    if ((blendShapes[i].Length >= 4))
                    {
                        // For example, "SaySmall" lowers to "saysmall" and links the small index.
                        // An index with no matching name keeps its old value.
                        if (blendShapes[i].ToLower().Substring(0, 4) == "says")
                        {
                            saySmallIndex = i;
                        }
                        if (blendShapes[i].ToLower().Substring(0, 4) == "saym")
                        {
                            sayMediumIndex = i;
                        }
                        if (blendShapes[i].ToLower().Substring(0, 4) == "sayl")
                        {
                            sayLargeIndex = i;
                        }
                    }
                }
            }
        }

        public void Play()
        {
            if (audioSrc) audioSrc.Play();
        }

        public void Pause()
        {
            if (audioSrc) audioSrc.Pause();
        }

        public void Stop()
        {
            if (audioSrc) audioSrc.Stop();
        }

        /// <summary>
        /// Only swaps the clip; playback is neither started nor restarted.
        /// </summary>
        public void SetAudioClip(AudioClip audioClip)
        {
            this.audioClip = audioClip;
            if (audioSrc)
            {
                audioSrc.clip = this.audioClip;
            }
        }

        public void LoadAudioClip(string resourceClipName)
        {
            if (resourceClipName.Length > 0)
            {
                // Resources.Load takes a path inside a Resources folder without the file
                // extension; the as-cast gives null for an asset that is not an AudioClip.
                var resourceClip = Resources.Load(resourceClipName) as AudioClip;
                if (resourceClip != null)
                {
                    audioClip = resourceClip;
                    if (audioSrc)
                    {
                        audioSrc.clip = audioClip;
                    }
                }
            }
            else
            {
                audioClip = null;
                if (audioSrc)
                {
                    audioSrc.clip = null;
                }
            }
        }

        /// <summary>
        /// Returns the assigned source when there is one; otherwise it fills audioSrc from this
        /// GameObject, or leaves it empty if none is there.
        /// </summary>
        public AudioSource FindAudioSource()
        {
            if (!audioSrc)
            {
                audioSrc = GetComponent<AudioSource>();
            }
            return audioSrc;
        }

        /// <summary>
        /// Values outside 0..100 are ignored and the current value is kept.
        /// </summary>
        public void SetRangeOfMotion(float amount)
        {
            // Both bounds are inclusive, so 0 and 100 are accepted. For example, lowering the
            // range from 100 to 50 makes weights above 50 step down by blendSpeed each frame.
            if (amount >= 0f && amount <= 100f)
            {
                rangeOfMotion = amount;
            }
        }

        /// <summary>
        /// Same inclusive 0..100 rule. A speed of 0 freezes all three weights where they are,
        /// because every step then adds or subtracts nothing.
        /// </summary>
        public void SetBlendSpeed(float blendSpeed)
        {
            if (blendSpeed >= 0f && blendSpeed <= 100f)
            {
                this.blendSpeed = blendSpeed;
            }
        }
    }
}
