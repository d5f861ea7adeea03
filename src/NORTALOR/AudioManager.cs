/*
 * Plays music and sound cues through a single shared AudioManager reached via GET. StopMusicSlowly
 * fades music out by scheduling volume steps on Timer, then stops it. ChangePitchVolumeAndPlay
 * routes only a fixed set of cue names to PlaySound.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace NORTALOR
{
    internal class AudioManager
    {

        private static AudioManager instance;
        public static AudioManager GET
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Volume is on a 0–100 scale: the fade takes it down in 5-point steps from 100.
        /// </summary>
        private float CurrentMusicVolume = 100f;
        private float CurrentMusicPitch = 50f;

        public AudioManager()
        {
            
        }

        public void PlayMusic(string cue)
        {
        }

        public void PlayGameMusic()
        {

        }

        /// <summary>
        /// Queues 20 steps at 0.08 s apart (i = 0 at 0 s, i = 19 at 1.52 s). Each step lowers the
        /// stored volume by 5 before applying it, so 100 reaches 0 after the last step. StopMusic
        /// and the reset back to 100 are both queued at 1.6 s, so the next track starts at full
        /// volume.
        /// </summary>
        public void StopMusicSlowly()
        {
            Timer.CreateTimer(1.6f, StopMusic);
            Timer.CreateTimer(1.6f, () => { CurrentMusicVolume = 100f; });
            for (int i = 0; i < 20; i++)//20 * 5% volume = 100% so 20 iterations from 100 to 0)
            {
                float _timeToWait = 1.6f / 20.0f;
                Timer.CreateTimer(_timeToWait * i, () => { ChangeMusicVolume(CurrentMusicVolume -= 5f); });
            }
        }

        public void StopMusic()
        {
        }

        public void ChangeMusicVolume(float in_Volume)
        {
        }

        public void ChangeMusicPitch(float in_Pitch)
        {
        }
        /// <summary>
        /// PlaySound takes volume before pitch, so the arguments are passed in swapped order. Any
        /// cue name not listed here plays nothing.
        /// </summary>
        public void ChangePitchVolumeAndPlay(string in_CueName, float in_Pitch, float in_Volume)
        {
            switch (in_CueName)
            {
                //Most expensive sounds in the game, but most important, fire and forget
                case "Rope Stretch":
                    {
                        // An exception from this cue is caught and discarded, so a failed play
                        // does not reach the caller.
                        try
                        {
                            PlaySound(in_CueName, in_Volume, in_Pitch);
                        }
                        catch (Exception e)
                        {
                        }
                        break;
                    }
                case "Plastic":
                case "Dense Wood":
                case "Metal Or Glass":
                    PlaySound(in_CueName, in_Volume, in_Pitch);
                    break;
            }
        }

        public void PlaySound(string cue, float in_Volume, float in_Pitch)
        {
        }

        public void PlaySound(string cue)
        {
        }

        public void Update(GameTime gameTime)
        {
        }
    }
}
