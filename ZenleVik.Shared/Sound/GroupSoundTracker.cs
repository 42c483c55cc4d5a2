/*
 * Plays a list of sounds one after another through the given NAudioSoundPlayer. Each sound starts
 * from the completion callback of the one before it, and the optional callback runs after the last
 * sound finishes. Stop sets a flag that is checked before each sound starts and in each
 * completion, so the chain ends at the next check without calling the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenleVik.Shared.Sound
{
    internal class GroupSoundTracker
    {
        private NAudioSoundPlayer soundPlayer;
        private List<SoundDetail> currentGroupBeingPlayed;
        /// <summary>
        /// Set by Stop and read by every step of the chain; nothing shown sets it back to false.
        /// </summary>
        private bool shouldNotPlaying = false;

        internal GroupSoundTracker(NAudioSoundPlayer soundPlayer)
        {
            this.soundPlayer = soundPlayer;
        }

        internal void Play(IEnumerable<SoundDetail> soundDetails, Action callback = null)
        {
            // A local captured by the lambdas below, so each Play call advances its own position
            // through the list.
            var currentIndex = 0;

            currentGroupBeingPlayed = soundDetails.ToList();

            // Declared as null first so the lambda assigned next can call itself to start the
            // following sound.
            Action playSoundsAction = null;

            playSoundsAction = () =>
                                   {
                                       if (shouldNotPlaying)
                                           return;

                                       soundPlayer.PlaySound(currentGroupBeingPlayed[currentIndex], () =>
                                           {
                                               if (shouldNotPlaying)
                                                   return;

                                               currentIndex++;

                                               // Example: with three sounds, after the third ends
                                               // currentIndex is 3, which is not below Count 3, so
                                               // the callback runs instead of another sound.
                                               if (currentGroupBeingPlayed != null && currentGroupBeingPlayed.Count > currentIndex)
                                               {
                                                   playSoundsAction();
                                               }
                                               else
                                               {
                                                   if (callback != null)
                                                   {
                                                       callback();
                                                   }
                                               }
                                           });
                                   };

            playSoundsAction();
        }

        internal void Stop()
        {
            shouldNotPlaying = true;
        }
    }
}
