// Stand-in for Unity's Mecanim Animator, legacy Animation, audio and particles: plain for now.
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

	public class Animator : Behaviour
	{
		public Avatar avatar;
		public bool animatePhysics;
		public float speed = 1;

		public Vector3 rootPosition
		{
			get { return transform.position; }
		}

		public Quaternion rootRotation
		{
			get { return transform.rotation; }
		}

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

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { fullName = "Base Layer.Idle" };
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
		{
			return GetCurrentAnimatorStateInfo(layerIndex);
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			return transform;
		}

		public void SetBool(string name, bool value) { }
		public void SetFloat(string name, float value) { }
		public void SetLayerWeight(int layerIndex, float weight) { }
		public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime = 1) { }
		public void InterruptMatchTarget(bool completeMatch) { }

		internal static void UpdateAll()
		{
		}
	}

	public class Animation : Behaviour
	{
		public bool isPlaying
		{
			get { return false; }
		}

		public bool Play(string animation)
		{
			return true;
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

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
