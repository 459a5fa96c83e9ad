// Stand-in for Unity's Mecanim Animator (a small state machine the host gives, as a Unity animator controller asset
// would, with root motion and target matching), the legacy Animation (clips played for their length), AudioSource and
// AudioClip (nothing is heard; a source plays for its clip's length) and ParticleSystem (nothing is drawn).
using System;
using System.Linq;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Avatar : Object
	{
	}

	public enum AvatarTarget
	{
		Root, Body, LeftFoot, RightFoot, LeftHand, RightHand
	}

	public enum HumanBodyBones
	{
		RightHand
	}

	public struct MatchTargetWeightMask
	{
		public Vector3 positionXYZWeight;
		public float rotationWeight;

		public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
		{
			this.positionXYZWeight = positionXYZWeight;
			this.rotationWeight = rotationWeight;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string fullName;

		public int nameHash
		{
			get { return Animator.StringToHash(fullName); }
		}

		public bool IsName(string name)
		{
			return name == fullName;
		}
	}

	/// <summary>Host-facing, as an animation clip holds it: a call of a function, by name, on the scripts of the animated
	/// object once the clip (for an Animator, the state) of that name has played for the given time.</summary>
	public class AnimationEvent
	{
		public string clip, functionName;
		public float time;

		internal static void Fire(GameObject go, List<AnimationEvent> events, string clip, float from, float to)
		{
			foreach (AnimationEvent e in events)
				if (e.clip == clip && e.time >= from && e.time < to)
					World.SendToObject(go, e.functionName);
		}
	}

	public class Animator : Behaviour
	{
		/// <summary>Host-facing: a state of a controller. It is entered from the controller's first state when its
		/// parameter is set (a bool true or a float not 0); it lasts its length in seconds (0: while its parameter stays
		/// set), then goes to the state after it. Root motion: it moves forward at the given speed (m/s), up at its
		/// rise (m/s; below 0 down) and turns by the float "Direction" times turn per second.</summary>
		public class State
		{
			public string name, parameter, next;
			public float length, forward, turn, rise;

			public State(string name, string parameter, float length = 0, string next = "Base Layer.Idle")
			{
				this.name = name;
				this.parameter = parameter;
				this.length = length;
				this.next = next;
			}
		}

		/// <summary>Host-facing: the controller of a walking person (the default of every Animator). Its climb goes down
		/// a wall, as the game's one climb (out of the WC window into the school's backyard) does.</summary>
		public static readonly State[] personController = new[] {
			new State("Base Layer.Idle", null), new State("Base Layer.Walk", "Distance") { forward = 1.4f, turn = 2 },
			new State("Base Layer.Idle Rotate", "IdleRotation", 1) { turn = 1 },
			new State("Base Layer.SitDown", "Sit", 1.5f, "Base Layer.Sit"), new State("Base Layer.Sit", "Sit"),
			new State("Base Layer.Special Speech", "SpecialSpeech", 2),
			new State("Base Layer.ExplosionJump", "ExplosionJump", 1.5f, "Base Layer.OnWire"), new State("Base Layer.OnWire", "ExplosionJump"),
			new State("Base Layer.PickUp", "PickUp", 1.5f), new State("Base Layer.Drink", "Drink", 2.5f), new State("Base Layer.Pour", "Pour", 2.5f),
			new State("Base Layer.Sip", "Sip", 2), new State("Base Layer.Faceroll", "Faceroll", 2), new State("Base Layer.CrushingBoxes", "CrushingBoxes", 2),
			new State("Base Layer.Slap", "Slap", 1.5f), new State("Base Layer.Slapped", "Slapped", 1.5f),
			new State("Base Layer.Talk", "Talk"), new State("Base Layer.Crouch", "Crouch"), new State("Base Layer.Climbing", "Climbing") { rise = -0.5f },
			new State("Base Layer.Faint", "Faint"), new State("Base Layer.Earsdrop", "Earsdrop"), new State("Base Layer.Die", "Die"),
			new State("Base Layer.WallWalk", "WallWalk"), new State("Base Layer.ForceStartFromGround", "ForceStartFromGround") };

		/// <summary>Host-facing: the controller this animator runs (its first state is where it starts) and the bone
		/// GetBoneTransform(HumanBodyBones.RightHand) gives.</summary>
		public State[] controller = personController;
		public Transform rightHand;
		public readonly List<AnimationEvent> events = new List<AnimationEvent>();

		public Avatar avatar;
		public bool animatePhysics;
		public float speed = 1;

		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		State current, next, matchState;
		float time;
		Vector3 deltaPosition, matchPosition, matchMask;
		Quaternion deltaRotation = Quaternion.identity;
		AvatarTarget matchPart;
		float matchStart, matchEnd;

		public Vector3 rootPosition
		{
			get { return transform.position + deltaPosition; }
		}

		public Quaternion rootRotation
		{
			get { return deltaRotation * transform.rotation; }
		}

		/// <summary>The body is taken at the root.</summary>
		public Vector3 bodyPosition
		{
			get { return transform.position; }
		}

		public static int StringToHash(string name)
		{
			int hash = 0;
			foreach (char c in name ?? "")
				hash = hash * 31 + c;
			return hash;
		}

		State Current
		{
			get { return current ?? (current = controller[0]); }
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { fullName = Current.name };
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { fullName = next != null ? next.name : null };
		}

		public bool IsInTransition(int layerIndex)
		{
			return next != null;
		}

		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			return rightHand;
		}

		public void SetBool(string name, bool value)
		{
			parameters[name] = value ? 1 : 0;
		}

		public void SetFloat(string name, float value)
		{
			parameters[name] = value;
		}

		float Get(string name)
		{
			float value;
			return name != null && parameters.TryGetValue(name, out value) ? value : 0;
		}

		/// <summary>One layer only: its weight changes nothing.</summary>
		public void SetLayerWeight(int layerIndex, float weight) { }

		/// <summary>Moves the root so that the body part reaches the position (weighted per axis) between the normalized
		/// times of the state playing now (or being entered); a state that lasts while its parameter is set counts 1 s.</summary>
		public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime = 1)
		{
			this.matchPosition = matchPosition;
			matchPart = targetBodyPart;
			matchMask = weightMask.positionXYZWeight;
			matchStart = startNormalizedTime;
			matchEnd = targetNormalizedTime;
			matchState = next ?? Transition() ?? Current;
		}

		public void InterruptMatchTarget(bool completeMatch)
		{
			if (completeMatch && matchState != null)
				transform.position += MatchOffset();
			matchState = null;
		}

		Vector3 MatchOffset()
		{
			Vector3 part = matchPart == AvatarTarget.RightHand && rightHand != null ? rightHand.position : bodyPosition;
			return Vector3.Scale(matchPosition - part - deltaPosition, matchMask);
		}

		State Transition()
		{
			State s = Current;
			if (s.length > 0 ? time >= s.length - 1e-4f : s != controller[0] && Get(s.parameter) == 0)
				return controller.FirstOrDefault(x => x.name == s.next) ?? controller[0];
			if (s == controller[0])
				return controller.FirstOrDefault(x => x != s && Get(x.parameter) != 0);
			return null;
		}

		/// <summary>A frame of the state machine: a transition takes one frame (the state left still plays), then root motion.</summary>
		void Advance(float dt)
		{
			if (next != null)
			{
				current = next;
				next = null;
				time = 0;
			}
			else
				next = Transition();
			State s = Current;
			float before = time;
			time += dt;
			AnimationEvent.Fire(gameObject, events, s.name, before, time);
			float step = s.length > 0 ? Mathf.Max(0, Mathf.Min(time, s.length) - before) : dt;
			deltaRotation = Quaternion.Euler(0, Get("Direction") * s.turn * step, 0);
			deltaPosition = transform.forward * s.forward * step + Vector3.up * s.rise * step;
			if (matchState != null && matchState != s && matchState != next)
				matchState = null;
			float cycle = s.length > 0 ? s.length : 1, from = Mathf.Max(before / cycle, matchStart);
			if (matchState == s && time / cycle > matchStart)
			{
				bool end = time / cycle >= matchEnd;
				deltaPosition += MatchOffset() * (end ? 1 : (time / cycle - from) / (matchEnd - from));
				if (end)
					matchState = null;
			}
			MonoBehaviour[] movers = gameObject.components.OfType<MonoBehaviour>().Where(b => !b.destroyed && b.enabled && World.HasMessage(b, "OnAnimatorMove")).ToArray();
			if (movers.Length == 0)
			{
				transform.position = rootPosition;
				transform.rotation = rootRotation;
			}
			foreach (MonoBehaviour b in movers)
				World.Send(b, "OnAnimatorMove");
			deltaPosition = Vector3.zero;
			deltaRotation = Quaternion.identity;
		}

		internal static void UpdateAll()
		{
			foreach (Animator a in EngineHost.world.AllOfType(typeof(Animator), false))
				if (a.enabled)
					a.Advance(Time.deltaTime * a.speed);
			foreach (Animation a in EngineHost.world.AllOfType(typeof(Animation), false))
				a.Advance();
		}
	}

	public class Animation : Behaviour
	{
		/// <summary>Host-facing: the clips this object holds, by name, with their lengths in seconds, and their events.</summary>
		public readonly Dictionary<string, float> clips = new Dictionary<string, float>();
		public readonly List<AnimationEvent> events = new List<AnimationEvent>();
		double end = -1;
		string playing;
		float played;

		public bool isPlaying
		{
			get { return EngineHost.world.time < end - 1e-6; }
		}

		public bool Play(string animation)
		{
			float length;
			if (!clips.TryGetValue(animation, out length))
				return false;
			end = EngineHost.world.time + length;
			playing = animation;
			played = 0;
			return true;
		}

		internal void Advance()
		{
			if (playing == null)
				return;
			float t = played + Time.deltaTime;
			AnimationEvent.Fire(gameObject, events, playing, played, t);
			played = t;
			if (!isPlaying)
				playing = null;
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1;
		public float volume = 1;
		/// <summary>Host-facing, as a level sets it: the clip starts playing with the level.</summary>
		public bool playOnAwake = true;
		bool looping, awake;
		double end = -1;

		/// <summary>Host-facing: whether a clip plays: a looping one until stopped, any other for its length.</summary>
		public bool isPlaying
		{
			get
			{
				if (!awake && playOnAwake)
					Play();
				return looping || EngineHost.world.time < end - 1e-6;
			}
		}

		public void Play()
		{
			awake = true;
			if (clip == null)
				return;
			looping = loop;
			end = EngineHost.world.time + clip.length / Mathf.Abs(pitch);
		}

		public void Stop()
		{
			awake = true;
			looping = false;
			end = -1;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1)
		{
			if (clip != null)
				end = Math.Max(end, EngineHost.world.time + clip.length / Mathf.Abs(pitch));
		}

		/// <summary>Nothing is heard and nothing waits for it.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class ParticleSystem : Component
	{
		/// <summary>Host-facing, as a level sets it: how long the system plays once started, in seconds, or whether it loops until stopped.</summary>
		public float duration = 5;
		public bool loop;
		bool looping;
		double end = -1;

		public bool isPlaying
		{
			get { return looping || EngineHost.world.time < end - 1e-6; }
		}

		public void Play()
		{
			looping = loop;
			end = EngineHost.world.time + duration;
		}

		public void Stop()
		{
			looping = false;
			end = -1;
		}
	}
}
