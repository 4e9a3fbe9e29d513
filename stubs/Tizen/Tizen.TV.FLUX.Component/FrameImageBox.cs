// Stand-in for the TV UI framework's frame animation image: the animation file or frame folder, the frame
// range and loop count, and its play state (nothing is drawn; Play and Stop only change the state).
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class FrameImageBox : Component
    {
        public enum EndActions
        {
            Cancel,
            Stop,
            StopFinal,
            BakeFinal,
        }

        public enum AnimationStates
        {
            Stopped,
            Playing,
            Paused,
        }

        public enum ScaleTypes
        {
            FitXY,
            FitShortestSide,
            FitLongestSide,
        }

        /// <summary>Raised when the frames of the last loop have played: nothing plays here, so code raises it.</summary>
        public event EventHandler Finished;

        public bool SynchronousLoading { get; set; }
        public string FolderPath { get; set; }
        public string JsonFilePath { get; set; }
        public ScaleTypes ScaleType { get; set; }
        public int LoopCount { get; set; } = 1;
        public int CurrentFrameIndex { get; set; }
        public int MinFrame { get; private set; }
        public int MaxFrame { get; private set; }
        /// <summary>No file is read, so the animation has no frames.</summary>
        public int TotalFrameCount => 0;
        public AnimationStates AnimationState { get; private set; } = AnimationStates.Stopped;

        public void SetMinandMaxFrame(int minFrame, int maxFrame, bool restart)
        {
            MinFrame = minFrame;
            MaxFrame = maxFrame;
            if (CurrentFrameIndex < minFrame || CurrentFrameIndex > maxFrame) CurrentFrameIndex = minFrame;
        }

        public void Play() => AnimationState = AnimationStates.Playing;

        public void Stop(EndActions endAction = EndActions.Stop)
        {
            AnimationState = AnimationStates.Stopped;
            if (endAction == EndActions.BakeFinal || endAction == EndActions.StopFinal) CurrentFrameIndex = MaxFrame;
            else if (endAction == EndActions.Cancel) CurrentFrameIndex = MinFrame;
        }

        internal override string TreeUrl => JsonFilePath ?? FolderPath;
    }
}
