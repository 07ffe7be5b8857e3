using UnityEngine;
using UnityEngine.SceneManagement;

namespace Generic
{
	/// <summary>
	/// The loading screen: loads a build scene while it shows.
	/// </summary>
	public class LoadingO : MonoBehaviour
	{
		public void Level(int level)
		{
			SceneManager.LoadScene(level);
		}
	}
}
