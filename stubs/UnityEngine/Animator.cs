// Stand-in for UnityEngine.Animator (Unity engine): keeps its parameters, speed, controller and the
// state last played on each layer, with that state's time running on; animates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>Length in seconds given to every state, as there are no clips to measure.</summary>
        const float StateLength = 1f;

        Dictionary<int, object> _parameters;
        int _parametersOwner;
        Dictionary<int, PlayedState> _states;
        int _statesOwner;
        float _speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>Changing the speed keeps each state's normalized time where it is.</summary>
        public float speed
        {
            get { return _speed; }
            set
            {
                if (_states != null)
                {
                    Dictionary<int, PlayedState> states = OwnedTable.Writable(this, ref _states, ref _statesOwner);
                    foreach (int layer in new List<int>(states.Keys))
                        states[layer] = states[layer].Restarted(NormalizedTime(states[layer]));
                }
                _speed = value;
            }
        }

        /// <summary>Unity's name hash: the CRC-32 of the name.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetTrigger(string name) { SetParameter(StringToHash(name), true); }

        public void SetBool(string name, bool value) { SetParameter(StringToHash(name), value); }
        public void SetBool(int id, bool value) { SetParameter(id, value); }
        /// <summary>Also tells whether a trigger is set, as in Unity.</summary>
        public bool GetBool(string name) { return GetParameter<bool>(StringToHash(name)); }

        public void SetInteger(string name, int value) { SetParameter(StringToHash(name), value); }
        public void SetInteger(int id, int value) { SetParameter(id, value); }
        public int GetInteger(string name) { return GetParameter<int>(StringToHash(name)); }

        /// <summary>
        /// Enters the state on the layer (-1 means the first layer) at normalizedTime; with no
        /// time given, a state already playing goes on where it is.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int dot = stateName.LastIndexOf('.');
            int shortName = StringToHash(dot >= 0 ? stateName.Substring(dot + 1) : stateName);
            int fullPath = StringToHash(dot >= 0 ? stateName : "Base Layer." + stateName);
            Enter(layer, shortName, fullPath, normalizedTime);
        }

        /// <summary>As Play(string), with the state given by its short name or full path hash.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            PlayedState current = Current(layer < 0 ? 0 : layer);
            if (stateNameHash == current.FullPathHash || stateNameHash == current.ShortNameHash)
                Enter(layer, current.ShortNameHash, current.FullPathHash, normalizedTime);
            else
                Enter(layer, stateNameHash, stateNameHash, normalizedTime);
        }

        /// <summary>Back to the start: parameters cleared, every layer in its default state.</summary>
        public void Rebind()
        {
            _parameters = null;
            _states = null;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            PlayedState state = Current(layerIndex);
            return new AnimatorStateInfo(state.ShortNameHash, state.FullPathHash, NormalizedTime(state), StateLength);
        }

        void Enter(int layer, int shortName, int fullPath, float normalizedTime)
        {
            if (layer < 0)
                layer = 0;
            PlayedState current = Current(layer);
            if (float.IsNegativeInfinity(normalizedTime))
                normalizedTime = current.FullPathHash == fullPath ? NormalizedTime(current) : 0f;
            OwnedTable.Writable(this, ref _states, ref _statesOwner)[layer] =
                new PlayedState { ShortNameHash = shortName, FullPathHash = fullPath }.Restarted(normalizedTime);
        }

        /// <summary>The layer's last played state; before any, a nameless one started at time 0.</summary>
        PlayedState Current(int layer)
        {
            PlayedState state;
            if (_states != null && _states.TryGetValue(layer, out state))
                return state;
            return new PlayedState { ShortNameHash = StringToHash(""), FullPathHash = StringToHash("Base Layer."), StartTime = 0f };
        }

        float NormalizedTime(PlayedState state)
        {
            return state.StartNormalizedTime + (Time.time - state.StartTime) * _speed / StateLength;
        }

        void SetParameter(int id, object value)
        {
            OwnedTable.Writable(this, ref _parameters, ref _parametersOwner)[id] = value;
        }

        T GetParameter<T>(int id)
        {
            object value;
            if (_parameters != null && _parameters.TryGetValue(id, out value) && value is T)
                return (T)value;
            return default(T);
        }

        struct PlayedState
        {
            public int ShortNameHash;
            public int FullPathHash;
            public float StartNormalizedTime;
            public float StartTime;

            public PlayedState Restarted(float normalizedTime)
            {
                PlayedState state = this;
                state.StartNormalizedTime = normalizedTime;
                state.StartTime = Time.time;
                return state;
            }
        }
    }
}
