// Stand-in for Unity's audio: AudioClip (float samples, WAV files), AudioSource playing on engine time, Microphone fed by the host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// This stub's FFTWindow holds only Hanning, while Unity's also has Rectangular, Triangle,
    /// Hamming, Blackman and BlackmanHarris.
    /// </summary>
    public enum FFTWindow { Hanning }

    public sealed class AudioClip : Object
    {
        internal float[] data = new float[0];
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0)
                throw new ArgumentException("AudioClip.Create: length, channels and frequency must be positive");
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        // Interleaved data from offsetSamples (wrapping modulo samples); data longer than the clip wraps around to its start.
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null || this.data.Length == 0) return false;
            int n = this.data.Length, at = Wrap(offsetSamples) * channels;
            for (int i = 0; i < data.Length; i++) data[i] = this.data[(at + i) % n];
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || this.data.Length == 0) return false;
            int n = this.data.Length, at = Wrap(offsetSamples) * channels;
            for (int i = 0; i < data.Length; i++) this.data[(at + i) % n] = data[i];
            return true;
        }

        int Wrap(int offset) => ((offset % samples) + samples) % samples;

        // One channel's sample at frame index i; out of range gives 0 unless wrapping.
        internal float Sample(long i, int channel, bool wrap)
        {
            if (samples == 0) return 0f;
            if (wrap) i = ((i % samples) + samples) % samples;
            else if (i < 0 || i >= samples) return 0f;
            return data[i * channels + Math.Min(Math.Max(channel, 0), channels - 1)];
        }

        // Reads a PCM WAV file (8/16-bit integer or 32-bit float, any channel count).
        internal static AudioClip FromWavFile(string file)
        {
            using var r = new BinaryReader(File.OpenRead(file));
            if (new string(r.ReadChars(4)) != "RIFF") throw new InvalidDataException(file + ": not a RIFF file");
            r.ReadInt32();
            if (new string(r.ReadChars(4)) != "WAVE") throw new InvalidDataException(file + ": not a WAVE file");
            int format = 0, ch = 0, rate = 0, bits = 0;
            while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
            {
                string id = new string(r.ReadChars(4));
                int size = r.ReadInt32();
                long next = r.BaseStream.Position + size + (size & 1);
                if (id == "fmt ")
                {
                    format = r.ReadInt16(); ch = r.ReadInt16(); rate = r.ReadInt32(); r.ReadInt32(); r.ReadInt16(); bits = r.ReadInt16();
                    if (format == -2 && size >= 40) { r.ReadInt16(); r.ReadInt16(); r.ReadInt32(); format = r.ReadInt16(); }
                }
                else if (id == "data")
                {
                    if (ch <= 0 || rate <= 0) throw new InvalidDataException(file + ": data before fmt");
                    int bytes = bits / 8;
                    size = (int)Math.Min(size, r.BaseStream.Length - r.BaseStream.Position);
                    int frames = Math.Max(1, size / (bytes * ch));
                    var clip = Create(Path.GetFileNameWithoutExtension(file), frames, ch, rate, false);
                    for (int i = 0; i < size / bytes && i < clip.data.Length; i++)
                        clip.data[i] = format == 3 && bits == 32 ? r.ReadSingle()
                            : bits == 16 ? r.ReadInt16() / 32768f
                            : bits == 8 ? (r.ReadByte() - 128) / 128f
                            : bits == 24 ? (r.ReadByte() | r.ReadByte() << 8 | (sbyte)r.ReadByte() << 16) / 8388608f
                            : bits == 32 ? r.ReadInt32() / 2147483648f
                            : throw new InvalidDataException(file + ": unsupported sample size " + bits);
                    return clip;
                }
                r.BaseStream.Position = next;
            }
            throw new InvalidDataException(file + ": no data chunk");
        }
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip _clip;
        bool playing, paused;
        float _time, delay = -1f;
        readonly List<float> shots = new List<float>();

        public bool loop, mute;
        public float pitch = 1f, volume = 1f;
        public bool playOnAwake = true;

        public AudioClip clip
        {
            get => _clip;
            set { if (!ReferenceEquals(value, _clip)) { Stop(); _clip = value; } }
        }
        public bool isPlaying => (playing && !paused) || delay >= 0f || shots.Count > 0;
        public float time
        {
            get => _time;
            set => _time = Mathf.Clamp(value, 0f, _clip ? _clip.length : 0f);
        }

        public void Play()
        {
            delay = -1f;
            if (!_clip) { Debug.LogWarning("AudioSource: no clip to play"); return; }
            if (playing && !paused) _time = 0f;
            playing = true; paused = false;
            Console.WriteLine($"[Audio] {name}: play {_clip.name}");
        }
        public void PlayDelayed(float delay)
        {
            Stop();
            if (_clip) this.delay = Math.Max(0f, delay);
        }
        public void PlayOneShot(AudioClip clip)
        {
            if (!clip) return;
            shots.Add(clip.length);
            Console.WriteLine($"[Audio] {name}: play {clip.name}");
        }
        public void Stop() { playing = paused = false; _time = 0f; delay = -1f; }
        public void Pause() { if (playing) paused = true; }

        void OnEnable() { if (playOnAwake && _clip) Play(); }
        void OnDisable() { Stop(); shots.Clear(); }

        void Update()
        {
            float dt = Time.deltaTime, adv = dt * Math.Abs(pitch);
            for (int i = shots.Count - 1; i >= 0; i--) if ((shots[i] -= adv) <= 0f) shots.RemoveAt(i);
            if (delay >= 0f && (delay -= dt) < 0f) { delay = -1f; if (_clip) { _time = 0f; Play(); } return; }
            if (!playing || paused || !_clip) return;
            _time += adv;
            float len = _clip.length;
            if (_time >= len)
            {
                if (loop && len > 0f) _time %= len;
                else { playing = false; _time = 0f; }
            }
        }

        // Samples of the clip from the play position on, times volume; zeros when silent.
        public void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples, 0, samples.Length);
            if (!playing || paused || mute || !_clip) return;
            long at = (long)(_time * _clip.frequency);
            for (int i = 0; i < samples.Length; i++) samples[i] = _clip.Sample(at + i, channel, loop) * volume;
        }

        // Magnitude spectrum (samples.Length bins, a power of two) of a Hanning-windowed FFT over 2 × samples.Length samples at the play position.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            // The window argument is ignored here and a Hanning window is always applied, and the
            // length is checked only for being a power of two, while Unity takes powers of two
            // from 64 to 8192.
            int bins = samples.Length, n = bins * 2;
            if (bins < 1 || (bins & (bins - 1)) != 0) throw new ArgumentException("GetSpectrumData: length must be a power of two");
            var sig = new float[n];
            GetOutputData(sig, channel);
            var re = new double[n]; var im = new double[n];
            for (int i = 0; i < n; i++) re[i] = sig[i] * (0.5 - 0.5 * Math.Cos(2 * Math.PI * i / (n - 1)));
            Fft(re, im);
            for (int k = 0; k < bins; k++) samples[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) * 2.0 / n);
        }

        // In-place iterative radix-2 FFT.
        static void Fft(double[] re, double[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1) j ^= bit;
                j ^= bit;
                if (i < j) { (re[i], re[j]) = (re[j], re[i]); (im[i], im[j]) = (im[j], im[i]); }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double a = -2 * Math.PI / len, wr = Math.Cos(a), wi = Math.Sin(a);
                for (int s = 0; s < n; s += len)
                {
                    double cr = 1, ci = 0;
                    for (int k = 0; k < len / 2; k++)
                    {
                        int p = s + k, q = p + len / 2;
                        double tr = re[q] * cr - im[q] * ci, ti = re[q] * ci + im[q] * cr;
                        re[q] = re[p] - tr; im[q] = im[p] - ti; re[p] += tr; im[p] += ti;
                        double nr = cr * wr - ci * wi; ci = cr * wi + ci * wr; cr = nr;
                    }
                }
            }
        }
    }

    // One device, silent until the host gives input. The input is heard while a recording runs, from its start on, then silence.
    public static class Microphone
    {
        const string Device = "Microphone";
        static float[] input = new float[0];
        static int inputFreq;
        static double inputPos;
        static AudioClip rec;
        static bool recLoop, recording;
        static int recPos;
        static double recTime;

        static Microphone()
        {
            EngineHost.OnFrame += Advance;
            EngineHost.OnReset += () => { input = new float[0]; rec = null; recording = false; recPos = 0; };
        }

        // Mono samples at a frequency; EngineHost.SetMicrophoneInput forwards here.
        internal static void SetInput(float[] samples, int frequency)
        {
            input = samples ?? new float[0];
            inputFreq = Math.Max(1, frequency);
            inputPos = 0;
        }

        // A WAV file, mixed down to mono; EngineHost.SetMicrophoneWav forwards here.
        internal static void SetInputWav(string file)
        {
            var c = AudioClip.FromWavFile(file);
            var mono = new float[c.samples];
            for (int i = 0; i < mono.Length; i++)
            {
                float s = 0;
                for (int ch = 0; ch < c.channels; ch++) s += c.data[i * c.channels + ch];
                mono[i] = s / c.channels;
            }
            SetInput(mono, c.frequency);
        }

        /// <summary>
        /// This stub always lists the one device, unlike Unity, which lists the machine's recording
        /// devices.
        /// </summary>
        public static string[] devices => new[] { Device };

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (deviceName != null && deviceName != "" && deviceName != Device)
            {
                Debug.LogError("Microphone.Start: no such device");
                return null;
            }
            rec = AudioClip.Create("Microphone", Math.Max(1, lengthSec) * frequency, 1, frequency, false);
            recLoop = loop; recording = true; recPos = 0; recTime = 0;
            return rec;
        }

        public static int GetPosition(string deviceName) => recording ? recPos : 0;
        public static bool IsRecording(string deviceName) => recording && rec;
        public static void End(string deviceName) { recording = false; recPos = 0; }

        static void Advance(float dt)
        {
            if (!recording || dt <= 0f) return;
            if (!rec) { recording = false; return; }
            int f = rec.frequency;
            long from = (long)(recTime * f);
            recTime += dt;
            long to = (long)(recTime * f);
            double step = (double)inputFreq / f;
            for (long k = from; k < to; k++)
            {
                int i = (int)inputPos;
                float v = 0f;
                if (i + 1 < input.Length) v = (float)(input[i] + (input[i + 1] - input[i]) * (inputPos - i));
                else if (i < input.Length) v = input[i];
                inputPos += step;
                rec.data[recPos++] = v;
                if (recPos >= rec.samples)
                {
                    if (recLoop) recPos = 0;
                    else { recording = false; recPos = 0; return; }
                }
            }
        }
    }
}
