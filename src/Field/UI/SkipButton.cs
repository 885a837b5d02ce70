namespace Field.UI
{
    using AI;
    using ArticyEnums;
    using Audio;
    using Core;
    using PixelCrushers.DialogueSystem;
    using PixelCrushers.DialogueSystem.SequencerCommands;
    using Rewired;
    using UnityEngine;

    /// <summary>
    /// Hold-to-skip control for cutscenes; the conversation's SkipType field chooses the behaviour.
    /// </summary>
    public class SkipButton : MonoBehaviour
    {
        /// <summary>
        /// Sequence played to carry out a Warp or FastForward skip.
        /// </summary>
        [SerializeField, TextArea] 
        string skipSequenceText;
        
        [Tooltip("Waits at least this long before disappearing")]
        [SerializeField]
        float holdMinimumTime;

        [SerializeField] Animator skipContainer;
        [SerializeField] Animator cantSkipContainer;
        
        /// <summary>
        /// NotShowing: idle. Skipping: Skip is held and the fill animation is running. Buffered:
        /// Skip was let go early, and the state is kept until holdMinimumTime has passed.
        /// </summary>
        enum State
        {
            NotShowing,
            Skipping,
            Buffered
        }
        
        Player input;
        float holdTimer;
        
        /// <summary>
        /// Remembered for FastForward and SkipCutsceneEnd, which run after the skip sequence has
        /// started.
        /// </summary>
        SkipType currentSkipType;
        MapWarp currentSkipWarp;
        
        State state;

        void Awake()
        {
            input = ReInput.players.GetPlayer(0);
            currentSkipType = SkipType.CantSkipNoMessage;
            currentSkipWarp = null;
            
            Clear();
        }

        public void Clear()
        {
            holdTimer = 0f;
            state = State.NotShowing;
            skipContainer.gameObject.SetActive(false);
            cantSkipContainer.gameObject.SetActive(false);
        }

        void Update()
        {
            // clear the skip button if we're not continuing any conversation or there's no interruption (such as warp)
            // also clear the skip if we're fading since we queue the sequence during a fade transition and assume a fade out
            if (DialogueManager.CurrentConversationState == null ||
                CommonObjects.GetFieldMain().mapLoader.IsEnterCutsceneSquelched() ||
                SequencerCommandFade.IsFading())
            {
                Clear();
                return;
            }

            // LastConversationStarted gives the conversation; a missing SkipType field counts as
            // CantSkipNoMessage.
            var conversation = DialogueManager.MasterDatabase.GetConversation(DialogueManager.LastConversationStarted);
            var skipType = SkipType.CantSkipNoMessage;
            
            if (conversation.FieldExists("SkipType"))
            {
                skipType = (SkipType) conversation.LookupInt("SkipType");
            }
            
            switch (skipType)
            {
                // if the skip type hasn't been allowed, clear any buffers it may have had and move on
                case SkipType.CantSkipNoMessage:
                    Clear();
                    return;
                
                // pop up a message that tells us we're not allowed to skip this
                case SkipType.CantSkipWithMessage:
                    // The active check stops a second message from starting while one is already
                    // showing.
                    if (input.GetButtonDown("Skip") && !cantSkipContainer.gameObject.activeInHierarchy)
                    {
                        StartCoroutine(CantSkip());
                    }
                    break;
                
                // 2022/07/05 - Bring back the hold to skip, we got some cool effects to show off
                case SkipType.Warp:
                    HoldSkip(skipType);
                    return;
                
                // The type of skip seen in Warp and Piste cutscenes where after VO is done, there's only sound effects left
                // Just need to seek to the very end of the queued sequence and close the conversation
                case SkipType.FastForward:
                    HoldSkip(skipType);
                    break;
            }
        }

        System.Collections.IEnumerator CantSkip()
        {
            cantSkipContainer.gameObject.SetActive(true);
            
            // play the animation and wait until the end of it
            yield return cantSkipContainer.PlayAnimationAndWaitUntilEnd("Active");
            
            cantSkipContainer.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// The skip fires when the fill animation on skipContainer finishes while Skip is still
        /// held.
        /// </summary>
        void HoldSkip(SkipType skipType)
        {
            switch (state)
            {
                case State.NotShowing:
                    if (input.GetButton("Skip"))
                    {
                        skipContainer.gameObject.SetActive(true);
                        state = State.Skipping;
                    }
                    break;

                case State.Skipping:
                    holdTimer += Time.deltaTime;
                    
                    if (!input.GetButton("Skip"))
                    {
                        // Letting go early keeps the button visible until holdMinimumTime has
                        // passed, so it does not flicker off. For example, with a minimum of 0.5 s
                        // and a release at 0.2 s, it stays Buffered for about 0.3 s more.
                        if (holdTimer < holdMinimumTime)
                        {
                            state = State.Buffered;
                        }
                        else
                        {
                            Clear();
                        }
                        
                        return;
                    }
                    
                    // State is reset right after the sequence starts, so the skip fires once per
                    // hold.
                    if (skipContainer.IsAnimationFinished())
                    {
                        PlaySkipSequence(skipType);
                        Clear();
                    }

                    break;

                case State.Buffered:
                    holdTimer += Time.deltaTime;

                    if (holdTimer >= holdMinimumTime)
                    {
                        Clear();
                    }
                    break;
            }
        }

        /// <summary>
        /// Records the skip type for FastForward and SkipCutsceneEnd, then runs the skip sequence.
        /// </summary>
        public void PlaySkipSequence(SkipType skipType)
        {
            currentSkipType = skipType;
            
            switch (skipType)
            {
                // skip the cutscene and move to whatever is behind the warp zone
                case SkipType.Warp:
                    
                    // Grab the warp data from the progress of the conversation
                    var warp = GameObject.Find(DialogueManager.MasterDatabase.GetConversation(DialogueManager.LastConversationStarted).LookupValue("SkipWarpObject"));
                    currentSkipWarp = warp.GetComponent<MapWarp>();
                    
                    DialogueManager.PlaySequence(skipSequenceText);
                    break;
                
                // skip to the end of the cutscene
                case SkipType.FastForward:
                    
                    DialogueManager.PlaySequence(skipSequenceText);
                    break;
            }
        }
        
        // fast forward all our lines
        public void FastForward()
        {
            var global = CommonObjects.GetGlobal();

            CommonObjects.GetFieldPlayer().DisableControl();
            
            FMODSoundEvents.ShutTheFuckUpFMOD();
            
            // kill all sounds outside of the ones that are still fading
            global.config.MuteAllBusses();
            
            // kill any UI and field effects still happening
            Logging.GetComponent<CameraShake>(CommonObjects.GetMainCamera().gameObject).Clear();

            // The flag stays on until SkipCutsceneEnd clears it after the skipped sequences.
            DialogueLua.SetVariable("Common.SkippingCutscene", true);
            
            // With the continue button off, the dialogue cannot stop for player input while
            // entries are replayed.
            DialogueManager.displaySettings.subtitleSettings.continueButton = DisplaySettings.SubtitleSettings.ContinueButtonMode.Never;
            
            var sequencers = new System.Collections.Generic.List<Sequencer>();
            var crntEntry = DialogueManager.CurrentConversationState.FirstNPCResponse.destinationEntry;
            var walking = true;

            // The last passing link wins when several pass. A cycle of always-true links would
            // loop forever.
            while (walking)
            {
                Lua.Run(crntEntry.userScript, DialogueDebug.logInfo, true);
                var sequencer = DialogueManager.PlaySequence(crntEntry.currentSequence);
                sequencers.Add(sequencer);
                
                walking = false;
                
                // Iterate through all the links in this entry until we find a conditional one that is true and move to it.
                foreach (var link in crntEntry.outgoingLinks)
                {
                    var testEntry = DialogueManager.MasterDatabase.GetDialogueEntry(link);
                    if (Lua.IsTrue(testEntry.conditionsString, DialogueDebug.logInfo, true))
                    {
                        crntEntry = testEntry;
                        walking = true;
                    }
                }
            }

            // close the conversation and if we skipped then reset our music volume
            DialogueManager.ConversationController.Close();
            global.config.ApplyMusicVolume();
            global.config.ApplySFXVolume();
            global.config.ApplyVoiceVolume();

            StartCoroutine(SkipCutsceneEnd(sequencers));

            // The continue button mode goes back to Always, whatever it was before the skip.
            DialogueManager.displaySettings.subtitleSettings.continueButton = DisplaySettings.SubtitleSettings.ContinueButtonMode.Always;
            
            // turn on camera following
            if (currentSkipType == SkipType.Warp)
            {
                CommonObjects.GetFieldPlayer().PostGroupIn();
            }

            // Every field menu is closed so that none stays open over the place the skip lands.
            var field = CommonObjects.GetFieldMain();
            field.mainMenuUI.Hide();
            field.boosterUI.Hide();
            field.fastTravelUI.Hide();
            field.hotTipsUI.Hide();
            field.shopUI.Hide();
            field.treasureUI.Hide();
        }

        // Basically the coroutine version of the same issue StopAllSequences has,
        // the warp after skip should occur later so as to not cause a stack overflow
        System.Collections.IEnumerator SkipCutsceneEnd(System.Collections.Generic.List<Sequencer> sequencers)
        {
            // A warp skip waits for every sequencer started by the walk to stop, so the warp
            // conversation starts afterwards.
            if (currentSkipType == SkipType.Warp)
            {
                yield return new WaitUntil(() =>
                {
                    foreach(var sequencer in sequencers)
                    {
                        if (sequencer != null && sequencer.IsPlaying)
                        {
                            return false;
                        }
                    }

                    return true;
                });

                DialogueLua.SetVariable("Common.SkippingCutscene", false);

                if (currentSkipWarp != null)
                {
                    currentSkipWarp.PrimeWarp();
                }

                DialogueManager.StartConversation("Warps/SkipWarp");
            }
            else
            {
                // wait until the end of the frame before clearing the skip flag
                yield return new WaitForEndOfFrame();

                DialogueLua.SetVariable("Common.SkippingCutscene", false);
            }
        }
    }
}
