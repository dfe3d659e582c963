using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MassBreakers;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MassBreakers.Tests
{
    /// <summary>
    /// One real Game1 with its content, stepped one Update and Draw at a time. Keys are put into
    /// the keyboard state that MonoGame's Keyboard.GetState reads, and the cues a frame starts
    /// are read from the audio engine's list of active cues.
    /// </summary>
    sealed class Play : IDisposable
    {
        public readonly Game1 Game;

        public Play() : this(new Game1()) { }

        public Play(Game1 game)
        {
            Game = game;
            // One Update per frame however fast the machine runs, and no sleep while unfocused.
            Game.IsFixedTimeStep = false;
            Game.InactiveSleepTime = TimeSpan.Zero;
        }

        /// <summary>Runs one frame and returns the names of the cues it started.</summary>
        public List<string> Frame()
        {
            var before = ActiveCues().ToList();
            Game.RunOneFrame();
            return ActiveCues().Where(c => !before.Contains(c)).Select(c => c.Name).ToList();
        }

        public List<string> Frames(int count)
        {
            var started = new List<string>();
            for (int i = 0; i < count; i++)
                started.AddRange(Frame());
            return started;
        }

        /// <summary>Enters the stage as MBTitle does once its zoom-out ends.</summary>
        public void EnterStage()
        {
            Frame();
            Game.nextClass = 1;
            Frame();
        }

        /// <summary>Enters the stage with no wave running and the pools empty.</summary>
        public void EnterQuietStage()
        {
            EnterStage();
            Game.mbStage.settimer(1600);
            Game.mbEnemy.Initialize();
            Game.enemyBullet.Initialize();
        }

        public void Hold(params Keys[] keys)
        {
            var held = KeysHeld();
            held.Clear();
            held.AddRange(keys);
        }

        public static T Get<T>(object part, string field)
        {
            for (var type = part.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null)
                    return (T)info.GetValue(part);
            }
            throw new MissingFieldException(part.GetType().Name, field);
        }

        public static MBObjectData[] Live(object part, string pool)
        {
            return Get<MBObjectData[]>(part, pool).Where(o => o.modelNo != -1).ToArray();
        }

        List<Cue> ActiveCues()
        {
            var engine = Get<AudioEngine>(Game, "audioEngine");
            return engine == null ? new List<Cue>() : Get<List<Cue>>(engine, "ActiveCues");
        }

        static List<Keys> KeysHeld()
        {
            return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        /// <summary>
        /// MonoGame closes OpenAL for good when a game is disposed, so the sound system is shown
        /// as not started while the game goes, and the next game plays through the same device.
        /// </summary>
        public void Dispose()
        {
            foreach (var cue in ActiveCues().ToList())
                cue.Stop(AudioStopOptions.Immediate);
            KeysHeld().Clear();
            var state = typeof(SoundEffect).GetField("_systemState", BindingFlags.Static | BindingFlags.NonPublic);
            var started = state.GetValue(null);
            state.SetValue(null, Enum.ToObject(state.FieldType, 0));
            Game.Dispose();
            state.SetValue(null, started);
        }
    }
}
