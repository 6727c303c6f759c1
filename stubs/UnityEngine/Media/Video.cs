// Stand-in for the Unity engine: UnityEngine.Video (a video player that prepares, runs on game time and reaches its end; nothing is decoded or drawn).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; set; } = 3.0;
    }

    public sealed class VideoPlayer : Behaviour
    {
        /// <summary>Game seconds that a video given only by its url lasts (nothing is decoded here), unless the url ends in
        /// a media fragment that says its end (video.mp4#t=0,40).</summary>
        public static float UrlVideoLength = 3f;

        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        static readonly List<VideoPlayer> active = new List<VideoPlayer>();
        static bool hooked;

        string m_Url;
        VideoClip m_Clip;
        bool preparing, playRequested, playing, paused;
        double m_Time;

        public string url
        {
            get => m_Url;
            set { if (m_Url != value) { m_Url = value; Stop(); } }
        }
        public VideoClip clip
        {
            get => m_Clip;
            set { if (m_Clip != value) { m_Clip = value; Stop(); } }
        }
        public bool isPrepared { get; private set; }
        public bool isPlaying => playing && !paused;
        public bool isLooping { get; set; }
        public RenderTexture targetTexture { get; set; }

        bool HasMedia => m_Clip != null || !string.IsNullOrEmpty(m_Url);
        double Duration => m_Clip != null ? m_Clip.length : string.IsNullOrEmpty(m_Url) ? 0 : !m_Url.Contains("#t=") ? UrlVideoLength
            : double.Parse(m_Url.Substring(m_Url.LastIndexOf(',') + 1), CultureInfo.InvariantCulture);

        public double length => isPrepared ? Duration : 0;
        /// <summary>
        /// A prepared video always reports 30 frames per second, whatever its source, while Unity
        /// reads the rate from the media.
        /// </summary>
        public float frameRate => isPrepared ? 30f : 0f;
        public ulong frameCount => isPrepared ? (ulong)(Duration * 30.0) : 0;
        public double time
        {
            get => m_Time;
            set => m_Time = Math.Max(0, value);
        }

        // Prepared at the next frame; the play head then moves with game time.
        public void Prepare()
        {
            if (isPrepared || preparing) return;
            preparing = true;
            Track();
        }

        public void Play()
        {
            playRequested = true;
            paused = false;
            if (isPrepared) { playing = true; Track(); }
            else Prepare();
        }

        public void Pause()
        {
            if (!isPrepared) { Prepare(); playRequested = false; }
            playing = true;
            paused = true;
        }

        public void Stop()
        {
            isPrepared = false; preparing = false; playing = false; paused = false; playRequested = false; m_Time = 0;
        }

        void Track()
        {
            if (!hooked)
            {
                hooked = true;
                EngineHost.OnUpdate += Tick;
                EngineHost.OnReset += () => active.Clear();
            }
            if (!active.Contains(this)) active.Add(this);
        }

        static void Tick()
        {
            foreach (var vp in active.ToArray())
            {
                if (vp == null) { active.Remove(vp); continue; }
                if (!vp.isActiveAndEnabled) continue;
                vp.Advance();
                if (!vp.preparing && !vp.playing) active.Remove(vp);
            }
        }

        void Advance()
        {
            if (preparing)
            {
                preparing = false;
                if (!HasMedia) { errorReceived?.Invoke(this, "No video source"); return; }
                isPrepared = true;
                if (playRequested) playing = true;
                prepareCompleted?.Invoke(this);
                return;
            }
            if (!playing || paused) return;
            m_Time += Time.deltaTime;
            double len = Duration;
            if (m_Time >= len)
            {
                if (isLooping) m_Time = len > 0 ? m_Time % len : 0;
                else { m_Time = len; playing = false; }
                loopPointReached?.Invoke(this);
            }
        }
    }
}
