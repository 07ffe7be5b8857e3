using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Generic
{
	/// <summary>
	/// Fades a full-screen image from opaque to clear while a screen change waits.
	/// </summary>
	public class ScreenFader : MonoBehaviour
	{
		public static ScreenFader Instance
		{
			get
			{
				if (!_instance)
				{
					_instance = FindObjectOfType<ScreenFader>();
				}

				return _instance;
			}
		}

		public Image fadeImage;
		public float fadeTime = 1;

		private static ScreenFader _instance;

		public void Fade()
		{
			StartCoroutine(FadeOut());
		}

		IEnumerator FadeOut()
		{
			fadeImage.gameObject.SetActive(true);
			for (float time = 0; time < fadeTime; time += Time.deltaTime)
			{
				fadeImage.color = new Color(0, 0, 0, 1 - time / fadeTime);
				yield return null;
			}
			fadeImage.gameObject.SetActive(false);
		}
	}
}
