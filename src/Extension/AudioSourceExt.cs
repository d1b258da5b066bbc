/*
 * Extension methods that play an audio source at a randomised pitch and keep a sound going only
 * while a condition holds.
 */
using System;
using UnityEngine;

namespace Extension
{
    // As Unity audio sources are stateful objects, we want to have a seperate class that handles 
    // audio sources for us conveniently.
    public static class AudioSourceExt
    {
        // Set the pitch to between 0.8 and 1.2, which should sound nice for most sounds.
        public static void HandleSoundEffectPlay(this AudioSource source)
        {
            // The pitch is reset to 1 first so offsets don't add up between plays. For example, a
            // draw of -0.15 gives a pitch of 0.85.
            source.pitch = 1;
            source.pitch += UnityEngine.Random.Range(-0.2f, 0.2f);
            source.Play();
        }

        // for scenarios where a sound should play and stop playing.
        public static void HandlePlayContinousSound(this AudioSource source, Func<bool> playPredicate)
        {
            if (!playPredicate())
            {
                source.Stop();
                return;
            }

            // Returning while playing lets this be called every frame without restarting the clip.
            if (source.isPlaying) return;
            HandleSoundEffectPlay(source);
        }

        public static void HandlePlayContinousSound(this AudioSource source, bool stopPredicate)
        {
            // A true stopPredicate stops the source and leaves it stopped for this call.
            if (stopPredicate)
            {
                source.Stop();
                return;
            }

            if (source.isPlaying) return;
            HandleSoundEffectPlay(source);
        }
    }
}
