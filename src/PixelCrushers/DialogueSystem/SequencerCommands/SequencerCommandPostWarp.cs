using UnityEngine;
using PixelCrushers.DialogueSystem;
using System;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
    /// <summary>
    /// Sometimes when we warp we have mismatching timing of map loading compared to animation state, this gets around that weird quirk
    /// Usage: WarpPostWarp/mapLoader.PostWarp()
    /// </summary>
    public class SequencerCommandPostWarp : SequencerCommand
    {
        /// <summary>
        /// async void: Stop only runs after NewAreaLoadAsync completes, so the sequence waits on
        /// the area load. PostWarp is called first.
        /// </summary>
        public async void Start()
        {
            var mapLoader = CommonObjects.GetFieldMain().mapLoader;
            mapLoader.PostWarp();
            await mapLoader.NewAreaLoadAsync();
            Stop();
        }
    }
}
