// Stand-in for the AVPro Video plug-in (RenderHeads.Media.AVProVideo): a plain stand-in of a video
// renderer with the members that VedioView and VedioControl call.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode { None, LoadFailed, DecodeFailed }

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

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToProjectFolder, RelativeToStreamingAssetsFolder }

        public MediaPlayerEvent Events { get; } = new MediaPlayerEvent();

        public IMediaControl Control { get { throw new NotImplementedException("video: the video issue"); } }

        public IMediaInfo Info { get { throw new NotImplementedException("video: the video issue"); } }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            throw new NotImplementedException("video: the video issue");
        }
    }
}
