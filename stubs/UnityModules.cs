// Stand-in for the Unity engine's UI, navigation and scene modules (UnityEngine.UI,
// UnityEngine.AI, UnityEngine.SceneManagement): plain data holders, a straight-line agent and
// scene loads that take effect at the next frame.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public float fillAmount = 1;
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Slider : Behaviour
	{
		public float value;
	}
}

namespace UnityEngine.AI
{
	/// <summary>No navigation mesh: a running agent moves its object straight toward the destination at speed.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3 destination;
		bool hasPath, isStopped;

		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;
		public bool SetDestination(Vector3 target) { destination = target; return hasPath = true; }
		public void Stop() => isStopped = true;
		public void Resume() => isStopped = false;

		internal override void Step(float dt)
		{
			if (!hasPath || isStopped) return;
			float left = remainingDistance;
			transform.position = left <= speed * dt ? destination : transform.position + (destination - transform.position) * (speed * dt / left);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene { }

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		/// <summary>Takes effect at the next frame; Single first destroys every object not kept by DontDestroyOnLoad.</summary>
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Engine.Queue(sceneBuildIndex, mode);
	}
}
