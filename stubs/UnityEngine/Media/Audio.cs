// Stand-in for the Unity engine: audio (AudioSource plays on game time and ends after its clip's length; nothing is heard).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioType
    {
        UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24
    }

    public sealed class AudioClip : Object
    {
        float[] m_Data;

        /// <summary>A blank clip (a placeholder, a download, a recording) lasts one second.</summary>
        public AudioClip()
        {
            frequency = 44100; channels = 1; samples = 44100;
        }

        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var c = new AudioClip { samples = lengthSamples, channels = channels, frequency = frequency };
            c.name = name;
            return c;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null) return false;
            if (m_Data == null) m_Data = new float[samples * Math.Max(1, channels)];
            int n = Math.Min(data.Length, m_Data.Length - offsetSamples * channels);
            if (n > 0) Array.Copy(data, 0, m_Data, offsetSamples * channels, n);
            return true;
        }

        // A downloaded clip: a WAV file's header gives its length; anything else is a blank one-second clip.
        internal static AudioClip FromBytes(byte[] b, AudioType type)
        {
            var c = new AudioClip();
            if (b != null && b.Length >= 44 && b[0] == 'R' && b[1] == 'I' && b[2] == 'F' && b[3] == 'F')
            {
                int ch = BitConverter.ToInt16(b, 22), rate = BitConverter.ToInt32(b, 24), bits = BitConverter.ToInt16(b, 34);
                int pos = 12, dataLen = -1;
                while (pos + 8 <= b.Length)
                {
                    int len = BitConverter.ToInt32(b, pos + 4);
                    if (b[pos] == 'd' && b[pos + 1] == 'a' && b[pos + 2] == 't' && b[pos + 3] == 'a') { dataLen = Math.Min(len, b.Length - pos - 8); break; }
                    if (len < 0) break;
                    pos += 8 + len + (len & 1);
                }
                if (ch > 0 && rate > 0 && bits > 0 && dataLen >= 0)
                {
                    c.channels = ch; c.frequency = rate; c.samples = dataLen / (ch * (bits / 8));
                }
            }
            return c;
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        bool playing, paused;
        double startedAt, pausedAt, oneShotEnd;

        public AudioClip clip
        {
            get => m_Clip;
            set { if (m_Clip != value) { playing = false; paused = false; m_Clip = value; } }
        }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        static double Now => Time.unscaledTime;
        /// <summary>
        /// A negative pitch counts by its size, so time still runs forward, and zero becomes a tiny
        /// speed; in Unity a negative pitch plays backwards and a zero pitch halts the clip.
        /// </summary>
        float Speed => Math.Abs(pitch) < 0.0001f ? 0.0001f : Math.Abs(pitch);

        // Seconds of clip time played since Play (paused time excluded).
        double Elapsed => ((paused ? pausedAt : Now) - startedAt) * Speed;

        public bool isPlaying
        {
            get
            {
                if (paused) return false;
                if (playing && m_Clip != null && (loop || Elapsed < m_Clip.length)) return true;
                return Now < oneShotEnd;
            }
        }

        public float time
        {
            get
            {
                if (!playing || m_Clip == null || m_Clip.length <= 0) return 0f;
                double e = Elapsed;
                if (loop) return (float)(e % m_Clip.length);
                return (float)Math.Min(e, m_Clip.length);
            }
            set
            {
                if (!playing) return;
                double anchor = paused ? pausedAt : Now;
                startedAt = anchor - value / Speed;
            }
        }

        public void Play()
        {
            playing = m_Clip != null;
            paused = false;
            startedAt = Now;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// The volume scale is ignored here; Unity plays the one-shot at the source's volume times
        /// this scale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            oneShotEnd = Math.Max(oneShotEnd, Now + clip.length / Speed);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            oneShotEnd = 0;
        }

        public void Pause()
        {
            if (paused || !playing) return;
            paused = true;
            pausedAt = Now;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startedAt += Now - pausedAt;
        }

    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
