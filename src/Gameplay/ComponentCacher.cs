/*
 * Acts as a scene-wide lookup for the gameplay components. Most are assigned in the Inspector,
 * while the player's components are found at runtime by CachePlayerComponent. It also finishes
 * setting up pooled clones: StuffGenerator raises doneGenerateClone with a kind name, and the
 * clones in the matching CloneStore lists get the transforms they need. Other scripts reach
 * everything through the static Instance and the read-only properties.
 */
using UnityEngine;
using System.Collections.Generic;
using Gameplay;

namespace Gameplay
{
	public class ComponentCacher : MonoBehaviour
	{
		/// <summary>
		/// Assigned in each Awake, so the most recently awakened instance is the one others see.
		/// </summary>
		public static ComponentCacher Instance;
		/// <summary>
		/// Each store holds the pooled clones of one kind, which are set up in
		/// DoneGenerateCloneCallback.
		/// </summary>
		public CloneStore highGround1Store;
		public CloneStore highGround2Store;
		public CloneStore highGround3Store;
		public CloneStore swordTrapStore;
		public CloneStore goldStore;
		public CloneStore javelinStore;
		public CloneStore enemy1Store;
		public CloneStore enemy2Store;
		public CloneStore enemy3Store;
		public CloneStore enemy4Store;
		public CloneStore enemy5Store;
		#region Player's component

		/// <summary>
		/// Null until CachePlayerComponent runs.
		/// </summary>
		private PlayerMovement playerMovement;
		private PlayerInput playerInput;
		private PlayerScoreManager playerScoreManager;
		private PlayerGoldManager playerGoldManager;
		private StickmanController stickmanController;
		private PlayerHealth playerHealth;
		private Transform playerTrans;
		private PlayerBaseAttack playerBaseAttack;
		#endregion

		#region gameComponent
		/// <summary>
		/// Scene components assigned in the Inspector and exposed through the properties below.
		/// </summary>
		[SerializeField]
		[Space(10)]
		[Header("Game Component")]
		private GameStateManager gameStateManager;
		[SerializeField]
		private GameplayStatistics gameplayStatistics;
		[SerializeField]
		private StuffGenerator stuffGenerater;
		[SerializeField]
		private StageManager stageManager;
		[SerializeField]
		private CanvasController canvasController;
		[SerializeField]
		private DurationSkillManager durationSkillManager;
		[SerializeField]
		private TextMeshManager textMeshManager;
		[SerializeField]
		private Transform cameraTrans;
		[SerializeField]
		private CamFollow camFollow;
		#endregion

		#region Control Button
		/// <summary>
		/// Skill button images, cooldown overlays, lock images and cooldown texts for other scripts
		/// to read.
		/// </summary>
		[SerializeField]
		[Space(10)]
		[Header("Control Button")]
		private List<UnityEngine.UI.Image> listImgSkill;

		[SerializeField]
		private List<UnityEngine.UI.Image> listImgCDSkill;

		[SerializeField]
		private List<UnityEngine.UI.Image> listImgLockSkill;

		[SerializeField]
		private List<UnityEngine.UI.Text> listTxtCDSkill;
		#endregion

		void Awake()
		{
			Instance = this;
			// Paired with the unsubscribe in OnDestroy so that a destroyed cacher is no longer
			// called.
			StuffGenerator.doneGenerateClone += DoneGenerateCloneCallback;
		}

		void OnDestroy()
		{
			StuffGenerator.doneGenerateClone -= DoneGenerateCloneCallback;
		}

		/// <summary>
		/// Runs once for each kind reported; each pooled clone is fetched with GetComponent and
		/// given its references.
		/// </summary>
		void DoneGenerateCloneCallback(string clone)
		{
			// The kind names must match the strings StuffGenerator sends; any other name is
			// ignored.
			switch (clone)
			{
				// High ground clones also receive playerTrans, so CachePlayerComponent has to run
				// before this kind is reported.
				case "High Ground":
					for (int i = 0; i < highGround1Store.listCloneTransform.Count; i++)
					{
						highGround1Store.listCloneTransform[i].GetComponent<HighGround>().InitClone(cameraTrans, playerTrans);
					}
					for (int i = 0; i < highGround2Store.listCloneTransform.Count; i++)
					{
						highGround2Store.listCloneTransform[i].GetComponent<HighGround>().InitClone(cameraTrans, playerTrans);
					}
					for (int i = 0; i < highGround3Store.listCloneTransform.Count; i++)
					{
						highGround3Store.listCloneTransform[i].GetComponent<HighGround>().InitClone(cameraTrans, playerTrans);
					}
					break;
				// Traps and gold get only the camera transform.
				case "Sword Trap":
					for (int i = 0; i < swordTrapStore.listCloneTransform.Count; i++)
					{
						swordTrapStore.listCloneTransform[i].GetComponent<DeactivateOnPassScreen>().InitClone(cameraTrans);
					}
					break;
				case "Gold":
					for (int i = 0; i < goldStore.listCloneTransform.Count; i++)
					{
						goldStore.listCloneTransform[i].GetComponent<DeactivateOnPassScreen>().InitClone(cameraTrans);
					}
					break;
				case "Javelin Trap":
					for (int i = 0; i < javelinStore.listCloneTransform.Count; i++)
					{
						javelinStore.listCloneTransform[i].GetComponent<DeactivateOnPassScreen>().InitClone(cameraTrans);
					}
					break;
				// Enemies are set up without any transform.
				case "Enemy":
					for (int i = 0; i < enemy1Store.listCloneTransform.Count; i++)
					{
						enemy1Store.listCloneTransform[i].GetComponent<EnemyController>().InitClone();
					}
					for (int i = 0; i < enemy2Store.listCloneTransform.Count; i++)
					{
						enemy2Store.listCloneTransform[i].GetComponent<EnemyController>().InitClone();
					}
					for (int i = 0; i < enemy3Store.listCloneTransform.Count; i++)
					{
						enemy3Store.listCloneTransform[i].GetComponent<EnemyController>().InitClone();
					}
					for (int i = 0; i < enemy4Store.listCloneTransform.Count; i++)
					{
						enemy4Store.listCloneTransform[i].GetComponent<EnemyController>().InitClone();
					}
					for (int i = 0; i < enemy5Store.listCloneTransform.Count; i++)
					{
						enemy5Store.listCloneTransform[i].GetComponent<EnemyController>().InitClone();
					}
					break;
			}
		}

		public void CachePlayerComponent()
		{
			// The gold manager is searched for on its own; every other player component is read
			// from the PlayerMovement object.
			playerGoldManager = (PlayerGoldManager)FindObjectOfType(typeof(PlayerGoldManager));
			playerMovement = (PlayerMovement)FindObjectOfType(typeof(PlayerMovement));
			// With no PlayerMovement in the scene, this transform read throws.
			playerTrans = playerMovement.transform;
			playerInput = playerMovement.GetComponent<PlayerInput>();
			playerHealth = playerMovement.GetComponent<PlayerHealth>();
			stickmanController = playerMovement.GetComponent<StickmanController>();
			playerScoreManager = playerMovement.GetComponent<PlayerScoreManager>();
			// GetComponentInChildren checks the PlayerMovement object itself before its children.
			playerBaseAttack = playerMovement.GetComponentInChildren<PlayerBaseAttack>();
		}

		/// <summary>
		/// Properties return the cached references as they stand, so the player ones are null
		/// before CachePlayerComponent runs.
		/// </summary>
		public PlayerBaseAttack PlayerBaseAttack
		{
			get
			{
				return playerBaseAttack;
			}
		}



		public PlayerMovement PlayerMovement
		{
			get
			{
				return playerMovement;
			}
		}

		public PlayerInput PlayerInput
		{
			get
			{
				return playerInput;
			}
		}


		public PlayerScoreManager PlayerScoreManager
		{
			get
			{
				return playerScoreManager;
			}
		}

		public StickmanController StickmanController
		{
			get
			{
				return stickmanController;
			}
		}

		public PlayerHealth PlayerHealth
		{
			get
			{
				return playerHealth;
			}
		}

		/// <summary>
		/// This is the same transform that DoneGenerateCloneCallback hands to the clones.
		/// </summary>
		public Transform CameraTrans
		{
			get
			{
				return cameraTrans;
			}
		}

		public Transform PlayerTrans
		{
			get
			{
				return playerTrans;
			}
		}

		public StuffGenerator StuffGenerater
		{
			get
			{
				return stuffGenerater;
			}
		}

		public GameStateManager GameStateManager
		{
			get
			{
				return gameStateManager;
			}
		}

		public GameplayStatistics GameplayStatistics
		{
			get
			{
				return gameplayStatistics;
			}
		}

		public CanvasController CanvasController
		{
			get
			{
				return canvasController;
			}
		}

		public PlayerGoldManager PlayerGoldManager
		{
			get
			{
				return playerGoldManager;
			}
		}

		public DurationSkillManager DurationSkillManager
		{
			get
			{
				return durationSkillManager;
			}
		}

		public CamFollow CamFollow
		{
			get
			{
				return camFollow;
			}
		}

		public StageManager StageManager
		{
			get
			{
				return stageManager;
			}
		}

		public TextMeshManager TextMeshManager
		{
			get
			{
				return textMeshManager;
			}
		}

		/// <summary>
		/// The lists are returned as they are, so callers share them and can change them.
		/// </summary>
		public List<UnityEngine.UI.Image> ListImgSkill
		{
			get
			{
				return listImgSkill;
			}
		}

		public List<UnityEngine.UI.Image> ListImgCDSkill
		{
			get
			{
				return listImgCDSkill;
			}
		}

		public List<UnityEngine.UI.Image> ListImgLockSkill
		{
			get
			{
				return listImgLockSkill;
			}
		}

		public List<UnityEngine.UI.Text> ListTxtCDSkill
		{
			get
			{
				return listTxtCDSkill;
			}
		}

		/// <summary>
		/// Empties the clone lists held by the stores when the application quits.
		/// </summary>
		void OnApplicationQuit()
		{
			highGround1Store.listCloneTransform.Clear();
			highGround2Store.listCloneTransform.Clear();
			highGround3Store.listCloneTransform.Clear();
			swordTrapStore.listCloneTransform.Clear();
			goldStore.listCloneTransform.Clear();
			enemy1Store.listCloneTransform.Clear();
			enemy2Store.listCloneTransform.Clear();
			enemy3Store.listCloneTransform.Clear();
			enemy4Store.listCloneTransform.Clear();
			enemy5Store.listCloneTransform.Clear();
		}
	}
}
