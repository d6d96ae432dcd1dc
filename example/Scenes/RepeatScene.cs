/*
 * Builds the repeat-after-me pet and hands its voice to one mouth component. The pet gets an
 * AudioSource, a skinned mesh with five empty blend shapes, an Animator, RepeatStateMachine and
 * PlayerAniController. The SALSA environment variable then decides whether a Salsa2D or a Salsa3D
 * mouth listens to that same AudioSource. All of this is wired while the pet is inactive and
 * switched on at the end. A separate Monitor object reads the state label, the voice and the mouth
 * every LateUpdate and logs what changes.
 */
using System.Globalization;
using CrazyMinnow.SALSA;
using UnityEngine;

/// <summary>
/// Repeat after me: the pet (PlayerAniController, RepeatStateMachine, Salsa3D on a mouth with
/// says/saym/sayl blend shapes) barks hello, then listens. `mic <file.wav>` is what the player says;
/// the pet plays the take back at pitch 1.3 while its mouth moves. The screen prints the state
/// label, the take's length, the playback and the mouth weights. With SALSA=2d the mouth is
/// Salsa2D on a SpriteRenderer with rest/small/medium/large sprites, and the screen prints the sprite.
/// </summary>
static class RepeatScene
{
    public class Monitor : MonoBehaviour
    {
        public UILabel label;
        public AudioSource voice;
        public Salsa3D salsa;
        public Salsa2D salsa2D;
        public SkinnedMeshRenderer mouth;
        /// <summary>
        /// shown is the last label text logged, since is the time it appeared, and frames counts
        /// frames while sound or mouth are active.
        /// </summary>
        string shown = "";
        float since;
        int frames;

        static void Log(string format, params object[] args)
        {
            Debug.Log(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        void LateUpdate()
        {
            // held is how long the previous label was on screen, measured at the frame its
            // replacement is noticed.
            float t = Time.time, held = t - since;
            if (label.text != shown)
            {
                // The logged take length adds a fixed 0.5 s to the listening time. For example,
                // 2.00 s of Listen logs a 2.50 s take.
                if (shown == "Listen")
                    Log("[Repeat] take {0:0.00} s: the half second before the voice and {1:0.00} s heard", held + 0.5f, held);
                // At pitch 1.3, 2.00 s of playback covers 2.60 s of the recorded take.
                if (shown == "Speak")
                    Log("[Repeat] played the take for {0:0.00} s at pitch {1:0.0} ({2:0.00} s of it)", held, voice.pitch, held * voice.pitch);
                shown = label.text;
                since = t;
                Log("[Repeat] {0:0.00} s: {1}", t, shown);
            }
            string shape;
            bool open;
            // A Salsa2D reference is set only on the 2D path, so its presence picks which mouth to
            // read.
            if (salsa2D)
            {
                Sprite sprite = salsa2D.spriteRenderer.sprite;
                shape = string.Format("{0,-6} sprite {1}", salsa2D.say, sprite ? sprite.name : "none");
                open = salsa2D.sayIndex > 0;
            }
            else
            {
                float s = mouth.GetBlendShapeWeight(salsa.saySmallIndex), m = mouth.GetBlendShapeWeight(salsa.sayMediumIndex), l = mouth.GetBlendShapeWeight(salsa.sayLargeIndex);
                shape = string.Format(CultureInfo.InvariantCulture, "{0,-6} small {1,3:0} medium {2,3:0} large {3,3:0}", salsa.say, s, m, l);
                // The mouth counts as open when any of the three weights is above zero.
                open = s + m + l > 0;
            }
            if (voice.isPlaying || open)
            {
                // Only frames 0, 5, 10 and so on of an active stretch are logged. The counter
                // resets once both voice and mouth go quiet, so the next stretch logs its first
                // frame.
                if (frames++ % 5 == 0)
                    Log("[Mouth] {0:0.00} s: {1}", t, shape);
            }
            else
                frames = 0;
        }
    }

    // The greeting bark (placeholder sound): a falling 0.6 s tone.
    static AudioClip Woof()
    {
        // 6000 samples at 10000 Hz make 0.6 s of mono sound.
        var clip = AudioClip.Create("woof", 6000, 1, 10000, false);
        var d = new float[6000];
        for (int i = 0; i < d.Length; i++)
            d[i] = 0.6f * (1 - i / 6000f) * Mathf.Sin(2 * Mathf.PI * (400 - i / 60f) * i / 10000f);
        clip.SetData(d, 0);
        return clip;
    }

    [Scene("repeat")]
    public static void Build()
    {
        var label = new GameObject("StateLabel").AddComponent<UILabel>();
        var pet = new GameObject("Pet");
        // Components added to an inactive object do not get Awake until it is activated, so every
        // field below is set before any of them runs.
        pet.SetActive(false);
        var voice = pet.AddComponent<AudioSource>();
        voice.playOnAwake = false;
        var mesh = new Mesh();
        foreach (string shape in new[] { "blink", "saySmall", "sayMedium", "sayLarge", "eyesClosed" })
            mesh.AddBlendShapeFrame(shape, 100, null, null, null);
        var mouth = pet.AddComponent<SkinnedMeshRenderer>();
        mouth.sharedMesh = mesh;
        pet.AddComponent<Animator>().SetState("idle", "Idle");

        var repeat = pet.AddComponent<RepeatStateMachine>();
        repeat.AudioSouceSet = voice;
        repeat.statelbl = label;

        var sounds = new GameObject("Sounds");
        sounds.transform.parent = pet.transform;
        var ani = pet.AddComponent<PlayerAniController>();
        ani.CurrentPlayerType = PlayerAniController.PlayerType.Chihuahua;
        ani.CurrentScene = PlayerAniController.SceneType.Living;
        ani.AudioSet = sounds.AddComponent<AudioSource>();
        ani.AudioSet.playOnAwake = false;
        ani.BlendShapes = mouth;
        AudioClip woof = Woof();
        // All six touch-action slots hold the same bark clip.
        ani.TouchActions = new[] { woof, woof, woof, woof, woof, woof };

        var monitor = new GameObject("Screen").AddComponent<Monitor>();
        monitor.label = label;
        monitor.voice = voice;
        monitor.mouth = mouth;
        // Only the exact value "2d" chooses the sprite mouth; any other value, or none, gives the
        // blend-shape mouth.
        if (System.Environment.GetEnvironmentVariable("SALSA") == "2d")
        {
            // The 2D mouth: a sprite on a child, switched by the pet's voice (blank placeholder sprites).
            var face = new GameObject("Mouth");
            face.transform.parent = pet.transform;
            var salsa2D = monitor.salsa2D = face.AddComponent<Salsa2D>();
            salsa2D.spriteRenderer = face.GetComponent<SpriteRenderer>();
            salsa2D.audioSrc = voice;
            salsa2D.sayRestSprite = new Sprite("mouth-rest");
            salsa2D.saySmallSprite = new Sprite("mouth-small");
            salsa2D.sayMediumSprite = new Sprite("mouth-medium");
            salsa2D.sayLargeSprite = new Sprite("mouth-large");
        }
        else
        {
            var salsa = monitor.salsa = pet.AddComponent<Salsa3D>();
            salsa.skinnedMeshRenderer = mouth;
            salsa.audioSrc = voice;
            salsa.GetBlendShapes();
            salsa.AutoLinkMouth();
        }
        // Activation comes last, after both mouth variants are fully configured.
        pet.SetActive(true);
    }
}
