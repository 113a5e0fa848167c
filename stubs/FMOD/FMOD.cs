// Stand-in for FMOD for Unity (FMOD.Studio, FMODUnity), the sound device: a plain stand-in so that
// the game's scripts run here. Starting an event prints "sound: PATH" with the parameters set on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace FMOD.Studio
{
    /// <summary>
    /// Only two states here, where FMOD's PLAYBACK_STATE also has starting, sustaining and stopping
    /// states.
    /// </summary>
    public enum PLAYBACK_STATE
    {
        PLAYING,
        STOPPED
    }

    public class EventInstance
    {
        readonly string path;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        double startedMs = -1;
        bool released;

        internal EventInstance(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// This stub's FMOD calls return nothing, where FMOD's return an FMOD.RESULT code.
        /// </summary>
        public void start()
        {
            if (released)
            {
                return;
            }
            startedMs = Engine.unscaledMs;
            Console.WriteLine("sound: " + this);
        }

        /// <summary>The instance goes once it has stopped: a later start plays nothing.</summary>
        public void release()
        {
            released = true;
        }

        /// <summary>Playing from start until the event's length has passed; an event without one plays on.</summary>
        public void getPlaybackState(out PLAYBACK_STATE state)
        {
            bool playing = startedMs >= 0 && (!FMODUnity.RuntimeManager.EventLengths.TryGetValue(path, out float length)
                || Engine.unscaledMs - startedMs < length * 1000);
            state = playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
        }

        public void getTimelinePosition(out int position)
        {
            position = startedMs < 0 ? 0 : (int)(Engine.unscaledMs - startedMs);
        }

        public void setParameterByName(string name, float value)
        {
            parameters[name] = value;
        }

        public void setParameterByNameWithLabel(string name, string label)
        {
            parameters[name] = label;
        }

        public object GetParameter(string name)
        {
            return parameters.TryGetValue(name, out object value) ? value : null;
        }

        /// <summary>The path, with the parameters set on it.</summary>
        public override string ToString()
        {
            string values = string.Join(", ", parameters.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            return path + (values.Length > 0 ? " (" + values + ")" : "");
        }
    }

    public class Bus
    {
        float volume = 1;

        public void setVolume(float value)
        {
            volume = value;
        }

        public void getVolume(out float value)
        {
            value = volume;
        }
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    public static class RuntimeManager
    {
        static readonly Dictionary<string, Bus> buses = new Dictionary<string, Bus>();

        /// <summary>Event lengths in seconds, by path: bank content that the host gives.</summary>
        public static readonly Dictionary<string, float> EventLengths = new Dictionary<string, float>();

        internal static void Reset()
        {
            buses.Clear();
            EventLengths.Clear();
        }

        /// <summary>
        /// Any path gives a new instance in this stub; FMOD's RuntimeManager throws
        /// EventNotFoundException for a path that no loaded bank holds.
        /// </summary>
        public static EventInstance CreateInstance(string path)
        {
            return new EventInstance(path);
        }

        /// <summary>
        /// An unknown path makes a new bus at full volume here, where FMOD's RuntimeManager throws
        /// BusNotFoundException.
        /// </summary>
        public static Bus GetBus(string path)
        {
            if (!buses.TryGetValue(path, out Bus bus))
            {
                buses[path] = bus = new Bus();
            }
            return bus;
        }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public string EventPath;
        [SerializeField]
        private EventInstance instance;

        public EventInstance EventInstance => instance;

        public void Play()
        {
            instance = instance ?? RuntimeManager.CreateInstance(EventPath);
            instance.start();
        }

        public bool IsPlaying()
        {
            if (instance == null)
            {
                return false;
            }
            instance.getPlaybackState(out PLAYBACK_STATE state);
            return state == PLAYBACK_STATE.PLAYING;
        }

        public void SetParameter(string name, float value)
        {
            instance = instance ?? RuntimeManager.CreateInstance(EventPath);
            instance.setParameterByName(name, value);
        }
    }
}
