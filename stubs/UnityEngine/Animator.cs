// Stand-in for the Unity engine (UnityEngine 4.x API): Animator and AnimatorStateInfo, with states the host gives.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string state;
		public int nameHash;
		public float normalizedTime;

		public bool IsName(string name)
		{
			if (state == null || name == null) return false;
			return name == state || name == "Base Layer." + state;
		}
	}

	public enum AnimatorUpdateMode { Normal, UnscaledTime = 2 }

	public class Animator : Behaviour
	{
		// One state as a controller asset would hold it: when it ends, its events are sent and next starts.
		public class State
		{
			public string name;
			public float length;
			public string next;
			public string[] events;
		}

		public List<State> states = new List<State>();
		public float speed = 1f;
		public AnimatorUpdateMode updateMode;
		public string currentState;

		[System.NonSerialized] float elapsed;
		[System.NonSerialized] bool ended;
		[System.NonSerialized] bool live;

		public void AddState(string name, float length, string next = null, params string[] events)
		{
			states.Add(new State { name = name, length = length, next = next, events = events ?? new string[0] });
			if (live && currentState == null && states.Count == 1) Enter(name, 0f);
		}

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char ch in name ?? "") h = (h ^ ch) * 16777619;
				return h;
			}
		}

		State Find(string name)
		{
			foreach (State s in states)
				if (s.name == name) return s;
			return null;
		}

		float Length(string name)
		{
			State s = Find(name);
			return s != null ? s.length : float.PositiveInfinity;
		}

		void Enter(string name, float time)
		{
			currentState = name;
			elapsed = time;
			ended = false;
		}

		// As in the engine, playing the current state again does not restart it.
		public void Play(string stateName)
		{
			if (stateName != null && stateName.StartsWith("Base Layer.")) stateName = stateName.Substring(11);
			if (stateName != currentState) Enter(stateName, 0f);
		}

		/// <summary>
		/// layerIndex is ignored because there is a single layer here, where Unity reads the layer
		/// asked for.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			float len = Length(currentState);
			return new AnimatorStateInfo
			{
				state = currentState,
				nameHash = currentState == null ? 0 : StringToHash("Base Layer." + currentState),
				normalizedTime = float.IsInfinity(len) ? 0f : len > 0f ? elapsed / len : 1f
			};
		}

		internal override void EngineEnabled()
		{
			live = true;
			if (states.Count > 0) Enter(states[0].name, 0f);
		}

		internal override void EngineDisabled()
		{
			live = false;
		}

		internal override void EngineAnimate()
		{
			if (!live)
			{
				live = true;
				if (currentState == null && states.Count > 0) Enter(states[0].name, 0f);
			}
			if (currentState == null) return;
			elapsed += (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
			for (int guard = 0; guard < 100; guard++)
			{
				State s = Find(currentState);
				if (s == null || ended || elapsed < s.length) return;
				ended = true;
				string from = currentState;
				// Events are sent only when a state ends, not at the times set on the clip as in
				// Unity.
				foreach (string e in s.events)
					gameObject.SendMessage(e, SendMessageOptions.DontRequireReceiver);
				// An event handler may have played another state or disabled the animator.
				if (currentState != from || ended == false || !live) return;
				if (s.next == null) return;
				float rest = elapsed - s.length;
				Enter(s.next, rest);
			}
		}
	}
}
