/*
 * Flashes a UI image: it shrinks to scale 1 in 0.1 s, fades in over 0.2 s and out over 1 s, then
 * hides with its scale reset to 1.2 for the next play.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Gameplay
{
	public class MultiKillScreen : MonoBehaviour
	{
		private Image image;
		private RectTransform rectTrans;

		public string audioName;

		void Awake()
		{
			image = GetComponent<Image>();
			rectTrans = GetComponent<RectTransform>();
		}

		public void MakeEffect()
		{
			image.enabled = true;

			image.DOFade(1f, 0.2f).OnComplete(()=>
			{
				image.DOFade(0f, 1f).OnComplete(()=>
				{
					rectTrans.localScale = Vector3.one * 1.2f;
					image.enabled = false;
				});
			});
			rectTrans.DOScale(Vector3.one, 0.1f);
		}
	}
}
