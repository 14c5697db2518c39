using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace RENNONEX.Core
{
    /// <summary>
    /// Sounds and music are SoundEffects under Games/Aztec/Sounds; the looping song plays through
    /// the MediaPlayer, which can resume it where it was stopped.
    /// </summary>
    public class SoundManager
    {
        private const string Folder = "Games/Aztec/Sounds/";

        private readonly ContentManager content;

        private readonly Dictionary<string, SoundEffectInstance> music = new Dictionary<string, SoundEffectInstance>();

        public SoundManager(ContentManager content)
        {
            this.content = content;
        }

        public void PlayMusic(string name, bool loop)
        {
            StopMusic(name);
            SoundEffectInstance instance = content.Load<SoundEffect>(Folder + name).CreateInstance();
            instance.IsLooped = loop;
            instance.Play();
            music[name] = instance;
        }

        public void StopMusic(string name)
        {
            if (music.TryGetValue(name, out SoundEffectInstance instance))
            {
                instance.Stop();
            }
        }

        public void PlaySound(string name, bool loop)
        {
            if (loop)
            {
                PlayMusic(name, true);
            }
            else
            {
                content.Load<SoundEffect>(Folder + name).Play();
            }
        }

        /// <summary>
        /// Plays the looping song from position, unless a song is playing.
        /// </summary>
        public void PlaySong(string name, TimeSpan position)
        {
            if (MediaPlayer.State == MediaState.Playing)
            {
                return;
            }
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(content.Load<Song>(Folder + name), position);
        }

        /// <summary>
        /// Stops the song and keeps the place it stood at in position.
        /// </summary>
        public void StopSong(ref TimeSpan position)
        {
            if (MediaPlayer.State == MediaState.Playing)
            {
                position = MediaPlayer.PlayPosition;
            }
            MediaPlayer.Stop();
        }
    }
}
