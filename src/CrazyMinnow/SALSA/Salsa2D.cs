/*
 * Animates a 2D mouth by swapping sprites according to how loud the playing audio is. A coroutine
 * started in OnEnable reads 64 spectrum bins every audioUpdateDelay seconds, stores their mean in
 * average, and then UpdateShape compares that mean against three ascending thresholds to pick one
 * of four sprites. LateUpdate mirrors whether the AudioSource is playing into isTalking. When
 * broadcast is set and that state flips, it sends Salsa_OnTalkStatusChanged with a SalsaStatus to
 * the receivers. It also rebuilds the cached wait whenever the delay changes. The remaining public
 * methods control playback, swap clips and locate the required components.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    [AddComponentMenu("Crazy Minnow Studio/Salsa2D")]
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(SpriteRenderer))]
    public class Salsa2D : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so when several Salsa2D components exist it refers to the one that
        /// woke most recently.
        /// </summary>
        public static Salsa2D instance;
        
        public SpriteRenderer spriteRenderer;
        public SpriteRenderer prevSpriteRenderer;
        public bool getSpriteRenderer = false;
        public AudioSource audioSrc;
        public AudioClip audioClip;
        public Sprite sayRestSprite;
        public Sprite saySmallSprite;
        public Sprite sayMediumSprite;
        public Sprite sayLargeSprite;
        
        /// <summary>
        /// isTalking is overwritten each LateUpdate with audioSrc.isPlaying; prevIsTalking holds
        /// the last value seen, so each change is handled once.
        /// </summary>
        public bool isTalking;
        public bool prevIsTalking;
        public bool broadcast;
        public bool expandBroadcast;
        public GameObject[] broadcastReceivers;
        
        public bool propagateToChildren;
        /// <summary>
        /// Mean spectrum magnitude from the last sample, written by UpdateSample and compared
        /// against the triggers in UpdateShape.
        /// </summary>
        public float average;
        /// <summary>
        /// Name and index of the chosen shape: Rest 0, Small 1, Medium 2, Large 3.
        /// </summary>
        public string say;
        public int sayIndex;

        public int mouthLayer = 3;
        /// <summary>
        /// Thresholds on average, meant to ascend from small to large because UpdateShape tests
        /// them in that order; with the defaults, 0.004 is at or above 0.003 and below 0.0055, so
        /// it picks Medium.
        /// </summary>
        [Range(0.0001f, 0.012f)] public float saySmallTrigger = 0.0005f;
        [Range(0.0001f, 0.012f)] public float sayMediumTrigger = 0.003f;
        [Range(0.0001f, 0.012f)] public float sayLargeTrigger = 0.0055f;
        [Range(0.1f, 1f)] public float audioUpdateDelay = 0.08f;
        public int broadcastReceiversCount = 1;

        /// <summary>
        /// Length of the spectrum buffer and the divisor for the mean; Unity's GetSpectrumData
        /// needs a power of two from 64 to 8192.
        /// </summary>
        private int sampleSize = 64;
        /// <summary>
        /// A cached wait reused on every loop of the coroutine, so no new object is allocated per
        /// sample.
        /// </summary>
        private WaitForSeconds updateSampleDelay;
        /// <summary>
        /// Starts at 0, so the first LateUpdate rebuilds the wait once even though Awake already
        /// built one.
        /// </summary>
        public float prevAudioUpdateDelay = 0;
        private float[] sample;
        /// <summary>
        /// Lets a stopped source write a single zero average and then stop overwriting it until
        /// playback resumes.
        /// </summary>
        bool writeAverage = true;

        float currentRestValue = 0;
        float currentSmallValue = 0;
        float currentMediumValue = 0;
        float currentBigValue = 0;

        /// <summary>
        /// Runs when the component is added or reset in the editor: it fills missing references
        /// from this GameObject and applies mouthLayer as the sorting order.
        /// </summary>
        private void Reset()
        {
            if (!spriteRenderer)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            if (!audioSrc)
            {
                audioSrc = FindAudioSource();
            }
            SetOrderInLayer(mouthLayer);
        }

        void Awake()
        {
            instance = this;

            prevIsTalking = isTalking;
            if (audioSrc)
            {
                // Copies the clip in whichever direction is missing; when both are set, each keeps
                // its own value.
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

            // The buffer is allocated here because Unity runs Awake before OnEnable, which starts
            // the coroutine that fills it.
            sample = new float[sampleSize];
            updateSampleDelay = new WaitForSeconds(audioUpdateDelay);
        }

        private void OnEnable()
        {
            if (!audioSrc)
            {
                audioSrc = GetComponent<AudioSource>();
            }
            SetOrderInLayer(mouthLayer);
            // Deactivation stops the sampling, so it starts again each time it is enabled; one left
            // running by disabling only the component is stopped first.
            StopAllCoroutines();
            StartCoroutine(UpdateSample());
        }

        void LateUpdate()
        {
            // This check runs before isTalking is refreshed below, so a start or stop of playback
            // is detected and broadcast on the next LateUpdate.
            if (prevIsTalking != isTalking)
            {
                prevIsTalking = isTalking;
                if (broadcast) TalkStatusChanged();
            }

            // Without an AudioSource, isTalking keeps whatever value was set from outside.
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

            // Picks up changes to audioUpdateDelay made at runtime; the running coroutine uses the
            // new wait on its next yield.
            if (prevAudioUpdateDelay != audioUpdateDelay)
            {
                updateSampleDelay = new WaitForSeconds(audioUpdateDelay);
                prevAudioUpdateDelay = audioUpdateDelay;
            }
        }

        /// <summary>
        /// Builds a SalsaStatus and sends Salsa_OnTalkStatusChanged to each receiver;
        /// DontRequireReceiver stops objects that lack the handler from logging errors.
        /// </summary>
        void TalkStatusChanged()
        {
            SalsaStatus salsaStatus = new SalsaStatus();
            salsaStatus.instance = this;
            salsaStatus.talkerName = gameObject.name;
            salsaStatus.isTalking = isTalking;
            salsaStatus.clipName = audioSrc.clip.name;

            if (broadcastReceivers.Length > 0)
            {
                // BroadcastMessage also reaches every child of each receiver, while SendMessage
                // reaches only the components on the receiver object itself.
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
        /// Returns at the first threshold that average falls below, and falls through to Large at
        /// or above sayLargeTrigger; with the defaults, 0.0002 gives Rest, 0.001 gives Small and
        /// 0.006 gives Large.
        /// </summary>
        private void UpdateShape()
        {
            say = "";
            if (average < saySmallTrigger)
            {
                say = "Rest";
                sayIndex = 0;
                spriteRenderer.sprite = sayRestSprite;
                return;
            }
            if (average < sayMediumTrigger)
            {
                say = "Small";
                sayIndex = 1;
                spriteRenderer.sprite = saySmallSprite;
                return;
            }
            if (average < sayLargeTrigger)
            {
                say = "Medium";
                sayIndex = 2;
                spriteRenderer.sprite = sayMediumSprite;
                return;
            }
            say = "Large";
            sayIndex = 3;
            spriteRenderer.sprite = sayLargeSprite;
        }
        
        /// <summary>
        /// Loops for as long as the coroutine runs; OnEnable restarts it, and Unity stops it when
        /// the GameObject is deactivated.
        /// </summary>
        private IEnumerator UpdateSample()
        {
            while (true)
            {
                // A local sum that shadows the field, so the field changes only when writeAverage
                // allows it.
                var average = 0.0f;
                if (audioSrc)
                {
                    if (audioSrc.isPlaying)
                    {
                        // Fills the buffer from channel 0 with a Hanning window.
                        audioSrc.GetSpectrumData(sample, 0, FFTWindow.Hanning);
                    }
                    else
                    {
                        // Clearing the buffer makes a stopped source sum to zero instead of
                        // repeating the last spectrum; without an AudioSource, the old buffer
                        // contents are summed again.
                        Array.Clear(sample, 0, sample.Length);
                    }
                }
                
                for (var i = 0; i < sample.Length; i++)
                {
                    average += sample[i];
                }

                if (audioSrc)
                {
                    // Once stopped, the zero sum is still written while the field is nonzero;
                    // after the field reads 0, writing stops until the source plays again.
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
                    // For example, a sum of 0.192 over 64 bins gives 0.003, which equals
                    // sayMediumTrigger and so selects Medium.
                    this.average = average / sampleSize;
                }

                // The shape is applied after the wait, so the sprite always shows a sample taken
                // one delay earlier.
                yield return updateSampleDelay;
                UpdateShape();
            }
        }
        
        /// <summary>
        /// Holds each of the four current shape values within 0 to 100.
        /// </summary>
        private void ClampValues()
        {
            currentRestValue = Mathf.Clamp(currentRestValue, 0f, 100f);
            currentSmallValue = Mathf.Clamp(currentSmallValue, 0f, 100f);
            currentMediumValue = Mathf.Clamp(currentMediumValue, 0f, 100f);
            currentBigValue = Mathf.Clamp(currentBigValue, 0f, 100f);
        }
        
        /// <summary>
        /// Playback wrappers that do nothing without an AudioSource; isTalking follows the change
        /// on a later LateUpdate.
        /// </summary>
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
        /// Stores the clip and assigns it to the source without starting playback.
        /// </summary>
        public void SetAudioClip(AudioClip audioClip)
        {
            this.audioClip = audioClip;
            if (audioSrc)
            {
                audioSrc.clip = audioClip;
            }
        }

        /// <summary>
        /// Loads by path from a Resources folder; a name that doesn't resolve to an AudioClip
        /// leaves the current clip in place, while an empty name clears the clip on both this
        /// component and the source.
        /// </summary>
        public void LoadAudioClip(string resourceClipName)
        {
            if (resourceClipName.Length > 0)
            {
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
        /// Returns the cached reference and fetches it from this GameObject only when unset;
        /// FindAudioSource below works the same way.
        /// </summary>
        public SpriteRenderer FindSpriteRenderer()
        {
            if (!spriteRenderer)
            {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            return spriteRenderer;
        }

        public AudioSource FindAudioSource()
        {
            if (!audioSrc)
            {
                audioSrc = GetComponent<AudioSource>();
            }
            return audioSrc;
        }

        /// <summary>
        /// Records the order in mouthLayer even when no renderer is present, so Reset and OnEnable
        /// can apply it later.
        /// </summary>
        public void SetOrderInLayer(int order)
        {
            mouthLayer = order;
            if (spriteRenderer)
            {
                spriteRenderer.sortingOrder = mouthLayer;
            }
        }
    }
}
