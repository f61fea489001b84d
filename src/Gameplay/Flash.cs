/*
 * Runs a charge-based dash. Each use spends one charge and moves the parent transform right over
 * distance units, while the mesh is hidden, the body is kinematic, the collider is off and
 * boxWeapon is active. When the charges reach zero, the CurrentStack setter starts the cooldown
 * tween, and the tween's completion refills them to maxStack. A copy of textStack placed under the
 * skill icon shows the remaining count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace Gameplay
{	
	public class Flash : CharacterSkill {
		[SerializeField]
		private int currentStack = 5;
		[SerializeField]
		private int maxStack = 5;

		public float speed;
		public float distance;

		private Transform trans;
		public GameObject phiHo;
		public GameObject boxWeapon;
		public Text textStack;
		public MeshRenderer meshRenderer;
		public Rigidbody2D rigid2D;
		public BoxCollider2D box2D;
		private CamFollow camFollow;
		private ParticleSystem particle;

		private AudioSource asSFXFlash;

		protected override void Awake()
		{
			base.Awake();
			this.asSFXFlash = this.GetComponent<AudioSource> ();
			this.camFollow = ComponentCacher.Instance.CamFollow;
			// The dash moves this parent transform, not this object's own.
			this.trans = this.transform.parent;
			this.particle = this.phiHo.GetComponent<ParticleSystem> ();
			this.AddListenerToSkillEvent (this.CharacterFlash);
			GameStateManager.gameStateChanged += GameStateCallback;

			// The serialized Text is replaced by its own instance. Assigning parent keeps the
			// world transform, which is why scale and offset are set afterward.
			this.textStack = GameObject.Instantiate (this.textStack);
			this.textStack.rectTransform.parent = this.imageSkill.rectTransform;
			this.textStack.rectTransform.anchoredPosition3D = new Vector3 (-15f,
				15f,
				0f);
			this.textStack.rectTransform.localScale = Vector3.one;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			GameStateManager.gameStateChanged -= GameStateCallback;
		}

		private void GameStateCallback(GameState gameState)
		{
			switch (gameState) {
			case GameState.COMEINPORTAL:
				this.SuddenInterruptSkill ();
				break;
			case GameState.REBORN:
				this.SuddenInterruptSkill ();
				break;
			case GameState.FINISHBOSS:
				this.SuddenInterruptSkill ();
				break;
			default:
				break;
			}
		}

		private void CharacterFlash()
		{
			if (this.CheckForValidToUseSkill ()) {
				this.StartCoroutine (this.Surf ());
				// The charge is spent through the property so the label and the cooldown trigger
				// stay in step.
				--this.CurrentStack;
			}
		}
		private IEnumerator Surf()
		{
			this.camFollow.ShakeOnHit ();
			this.particle.Play ();
			this.boxWeapon.SetActive (true);
			this.meshRenderer.enabled = false;
			this.rigid2D.isKinematic = true;
			this.box2D.enabled = false;
			if (SoundManager.Instance.soundOn) {
				this.asSFXFlash.Play ();
			}

			StickmanController.BladeNumber = Random.Range(3,5);
			var distanceLeft = this.distance;
			// The same step is subtracted from the distance and added to the position, so the
			// total travel can pass distance by up to one frame's step. For example, distance 5 at
			// speed 20 takes about 0.25 s.
			while (distanceLeft > 0) {
				distanceLeft -= Time.deltaTime * this.speed;
				this.trans.position += Vector3.right * Time.deltaTime * this.speed;
				yield return null;
			}

			this.meshRenderer.enabled = true;
			this.rigid2D.isKinematic = false;
			this.box2D.enabled = true;
			this.boxWeapon.SetActive (false);
		}

		protected override bool CheckForValidToUseSkill ()
		{
			return !this.playerInput.isSkillInUse && this.CurrentStack > 0;
		}

		public override void ShowCooldownUI ()
		{
			// A nonzero fill means a cooldown is already running, so a second call leaves it
			// alone.
			if (this.imageCooldown.fillAmount != 0) {
				return;
			}

			// The getter always returns 1, so the fill runs from 1 to 0 over cooldown seconds.
			this.tweenerImageCooldown = DOTween.To (()=>
				{
					return 1f;
				}, x => 
				{
					this.imageCooldown.fillAmount = x;
				} ,0f, this.cooldown)
				.OnComplete(()=>
					{						
						CurrentStack = maxStack;
					});

			this.coroutineTextCooldown = this.ShowTextCooldown ();
			StartCoroutine (this.coroutineTextCooldown);
		}

		protected override void SuddenInterruptSkill ()
		{
			base.SuddenInterruptSkill ();

			playerInput.IsSkillInUse (false, this.skillNumber);
			// Stopping the Surf coroutine midway skips its end, so what the dash changed is
			// restored here.
			this.StopAllCoroutines ();
			this.meshRenderer.enabled = true;
			this.rigid2D.isKinematic = false;
			this.box2D.enabled = true;
			this.boxWeapon.SetActive (false);

			// Interruption refills the charges at once and updates the label through the setter.
			this.CurrentStack = this.maxStack;
		}

		public int CurrentStack
		{
			get {
				return this.currentStack;
			}
			set {
				this.currentStack = value;

				// With maxStack 5, four uses show 4 down to 1, and the fifth clears the label and
				// starts the cooldown.
				if (this.currentStack == 0) {
					this.textStack.text = string.Empty;
					this.ShowCooldownUI ();
					return;
				}

				this.textStack.text = this.currentStack.ToString ();
			}
		}

		protected override void SilentShoutCallback (float duration)
		{

		}
	} 
}
