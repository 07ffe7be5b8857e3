using UnityEngine;

namespace Generic
{
	/// <summary>
	/// The consent dialog that the menu shows under its canvas.
	/// </summary>
	public class DialogBox : MonoBehaviour
	{
	}
}
