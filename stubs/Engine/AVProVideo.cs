// Stand-in for the AVPro Video plug-in (RenderHeads.Media.AVProVideo): a plain stand-in of a video
// renderer. It loads the clip through the engine's web requests, reads its duration from the MP4's
// mvhd box, raises the events in turn, and plays on the engine clock; it prints what it is asked.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None, LoadFailed }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error }
    }

    public interface IMediaControl
    {
        void Play();
        void Pause();
        void Stop();
        void Rewind();
        void Seek(float timeMs);
        bool IsPlaying();
        float GetCurrentTimeMs();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaInfo
    {
        public enum FileLocation { AbsolutePathOrURL }

        static readonly List<MediaPlayer> players = new List<MediaPlayer>();
        static bool hooked;

        UnityWebRequestAsyncOperation loading;
        bool autoPlay, playing, started;
        float timeMs, durationMs;

        public MediaPlayerEvent Events { get; } = new MediaPlayerEvent();
        public IMediaControl Control { get { return this; } }
        public IMediaInfo Info { get { return this; } }

        /// <summary>The clip's address, for the screen.</summary>
        public string VideoPath { get; private set; }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            if (!hooked) { hooked = true; PlayerLoop.AddFrameHook(Tick); }
            if (!players.Contains(this)) players.Add(this);
            VideoPath = path;
            this.autoPlay = autoPlay;
            playing = started = false;
            timeMs = durationMs = 0;
            Print("open " + path);
            var request = UnityWebRequest.Get(path);
            loading = request.SendWebRequest();
            return true;
        }

        static void Tick()
        {
            foreach (MediaPlayer p in players.ToArray())
            {
                if (p == null) { players.Remove(p); continue; }
                if (p.loading != null && p.loading.isDone) p.Loaded();
                else if (p.playing && p.gameObject.activeInHierarchy) p.Advance();
            }
        }

        void Loaded()
        {
            UnityWebRequest request = loading.webRequest;
            loading = null;
            // Only the movie header's duration is taken from the downloaded bytes, and no frame is
            // ever decoded or shown, so FirstFrameReady below comes with no picture; AVPro Video
            // renders the clip's frames.
            durationMs = request.isNetworkError || request.isHttpError ? 0 : Mp4DurationMs(request.downloadHandler.bytes);
            if (durationMs <= 0)
            {
                Print("cannot play " + VideoPath);
                Events.Invoke(this, MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
                return;
            }
            Events.Invoke(this, MediaPlayerEvent.EventType.MetaDataReady, ErrorCode.None);
            Events.Invoke(this, MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None);
            if (autoPlay) Play();
            Events.Invoke(this, MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
        }

        void Advance()
        {
            // The position moves by the engine's frame time rather than by a decoder's clock as in
            // AVPro Video.
            timeMs = Math.Min(durationMs, timeMs + Time.deltaTime * 1000f);
            if (timeMs < durationMs) return;
            playing = false;
            Print("finished " + VideoPath);
            Events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
        }

        /// <summary>The duration in the movie header box (moov/mvhd), in milliseconds; 0 when there is none.</summary>
        static float Mp4DurationMs(byte[] mp4)
        {
            for (int i = 4; i + 4 <= mp4.Length; i++)
            {
                if (mp4[i] != 'm' || mp4[i + 1] != 'v' || mp4[i + 2] != 'h' || mp4[i + 3] != 'd') continue;
                int p = i + 4;
                bool v1 = mp4[p] == 1;
                p += v1 ? 4 + 16 : 4 + 8;
                if (p + (v1 ? 12 : 8) > mp4.Length) return 0;
                long scale = Read(mp4, p, 4);
                long duration = Read(mp4, p + 4, v1 ? 8 : 4);
                return scale == 0 ? 0 : duration * 1000f / scale;
            }
            return 0;
        }

        static long Read(byte[] b, int at, int count)
        {
            long v = 0;
            for (int i = 0; i < count; i++) v = v << 8 | b[at + i];
            return v;
        }

        static void Print(string what) { Console.WriteLine("[video] " + what); }

        public void Play()
        {
            if (durationMs <= 0) return;
            if (timeMs >= durationMs) timeMs = 0;
            playing = true;
            Print("play " + VideoPath + " at " + (timeMs / 1000f).ToString("0.0") + " s");
            if (!started)
            {
                started = true;
                Events.Invoke(this, MediaPlayerEvent.EventType.Started, ErrorCode.None);
            }
        }

        public void Pause()
        {
            if (playing) Print("pause at " + (timeMs / 1000f).ToString("0.0") + " s");
            playing = false;
        }

        public void Stop()
        {
            if (playing) Print("stop at " + (timeMs / 1000f).ToString("0.0") + " s");
            playing = false;
        }

        public void Rewind() { timeMs = 0; }

        public void Seek(float ms) { timeMs = Mathf.Clamp(ms, 0, durationMs); }

        public bool IsPlaying() { return playing; }

        public float GetCurrentTimeMs() { return timeMs; }

        public float GetDurationMs() { return durationMs; }
    }
}
