using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI
{
	/// <summary>
	/// Sets up the menu screens and switches between them through a static event; also loads the
	/// gameplay scene when a run starts.
	/// </summary>
	public class CanvasController : MonoBehaviour
	{
		#region Ultilities Functions
		public delegate void InvokeMenuCanvas (EMenuCanvas canvas);
		public static event InvokeMenuCanvas invokeMenuCanvasEvent;
		#endregion

		public List<MenuCanvas> listCanvas = new List<MenuCanvas> ();

		private void Start ()
		{
			for (int i = 0; i < listCanvas.Count; i++)
			{
				// Each screen registers on the static event and is activated here; OnDestroy
				// unregisters them.
				listCanvas [i].CacheComponent (this);
			}
			// The menu is where every run is set up, and the scripts only add to the hero's
			// stats, so they start fresh here.
			MainCharacterData.Instance.ClearData ();
		}

		private void OnDestroy ()
		{
			for (int i = 0; i < listCanvas.Count; i++)
			{
				listCanvas [i].UnsetStaticEventUI ();
			}
		}

		public void InvokeSpecifyCanvas (EMenuCanvas canvas)
		{
			if (invokeMenuCanvasEvent != null)
			{
				invokeMenuCanvasEvent (canvas);
			}
		}

		/// <summary>
		/// Leaves a second for the screens to hide and the hero's start animation, then loads the
		/// gameplay scene (build index 2).
		/// </summary>
		public IEnumerator DoLoadSceneGameplayCoroutine ()
		{
			yield return new WaitForSeconds (1.0f);
			SceneManager.LoadScene (2);
		}
	}
}
