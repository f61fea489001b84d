using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Gameplay
{
    /// <summary>
    /// Class control player's health
    /// </summary>
    public class PlayerHealth : MonoBehaviour
    {
        public delegate void PlayerHit();

        /// <summary>
        /// Delegate player hit will plays anim
        /// </summary>
        public static event PlayerHit playerHit;

        public Sprite heroIcon;
        [SerializeField]
        private int maxHealth = 4;
        [SerializeField]
        private int currentHealth;
        private GameStateManager gameStateManager;
        private PlayerHealthBar playerHealthBar;
        /// <summary>
        /// UnityEvent player hit change character sprite to different color
        /// </summary>
        public UnityEvent[] uePlayerHit, ueBlockDamage;
        private Image heroAvatar;
        private bool isInBeingHit;
        public MainCharacterData mainCharacterData;
        /// <summary>
        /// Character can or not be hit
        /// </summary>
        [SerializeField]
        private bool canBeHit = true;
        public BoxCollider2D box2D;

        /// <summary>
        /// Raises the awake event.
        /// </summary>
        void Awake()
        {
            // Must run before SetBeginHealthBarValue, which uses the health bar found here.
            GetPlayerHealthComponent();
            gameStateManager = ComponentCacher.Instance.GameStateManager;

            // The serialized default of 4 is always replaced by the character's data.
            maxHealth = mainCharacterData.Health;
            //user can revieve another character and which character that have different life
            SetBeginHealthBarValue(maxHealth);

            GameStateManager.gameStateChanged += GameStateCallback;
            GameplayItem.gotItem += GotGameplayItemCallback;
        }

        /// <summary>
        /// Callback when user get gamepaly item
        /// </summary>
        /// <param name="item"></param>
        /// <param name="value"></param>
        private void GotGameplayItemCallback(EGameplayItem item, float value)
        {
            switch (item)
            {
                //when user pick plus health, will increse to lastest life
                case EGameplayItem.PLUSHEALTH:
                    // Healing is capped at maxHealth: at 3 of 4, a value of 2 gives 4. Otherwise
                    // the value is truncated, so 1.7 adds 1.
                    if (currentHealth + value <= maxHealth)
                        CurrentHealth = currentHealth + (int)value;
                    else
                        CurrentHealth = maxHealth;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Get player health component from gameObject in scene
        /// </summary>
        private void GetPlayerHealthComponent()
        {
            // Scene lookups by type and by path. A missing avatar path fails here.
            playerHealthBar = (PlayerHealthBar)FindObjectOfType(typeof(PlayerHealthBar));
            heroAvatar = GameObject.Find("Canvas Non GR/Player Info/Avatar").GetComponent<Image>();
            heroAvatar.sprite = heroIcon;
            heroAvatar.SetNativeSize();
        }

        /// <summary>
        /// Set begin value for health bar, call when user recieve new character
        /// </summary>
        /// <param name="beginValue"></param>
        public void SetBeginHealthBarValue(int beginValue)
        {
            maxHealth = beginValue;
            playerHealthBar.SetMaxHealth(maxHealth);

            // Assigning through the property also refills the bar, so this always restores full
            // health.
            CurrentHealth = maxHealth;
        }

        /// <summary>
        /// Get or set current health player
        /// </summary>
        public int CurrentHealth
        {
            get { return currentHealth; }
            set
            {
                currentHealth = value;
                // Only writes through this property update the bar. Direct writes to currentHealth
                // do not.
                playerHealthBar.CurrentHealth = value;
            }
        }

        /// <summary>
        /// When player health <= 0, invokes lose game event
        /// </summary>
        public void PlayerDie()
        {
            // Clamps the shown health, so 1 health hit for 3 shows 0, not -2.
            CurrentHealth = 0;
            gameStateManager.InvokeGameStateEvent(GameState.LOSE);
            SoundManager.Instance.MakeSFXPlayerSound(3);
        }

        /// <summary>
        /// Callback when player hit by enemy
        /// </summary>
        /// <param name="eDamage"></param>
        private void BeingHit(int eDamage)
        {
            // While hits are disabled, the block events and sound play instead, and no health is
            // lost.
            if (canBeHit)
            {
                for(int i = 0; i < uePlayerHit.Length; i++)
                    uePlayerHit[i].Invoke();

                //call this evnet to show player's color change
                if (playerHit != null)
                    playerHit.Invoke();

                // The field is changed directly so the bar updates once below, either to 0 through
                // PlayerDie or to the new value.
                currentHealth -= eDamage;
                SoundManager.Instance.MakeSFXPlayerSound(1);

                if (currentHealth <= 0)
                    PlayerDie();
                else
                    CurrentHealth = currentHealth;
            }
            else
            {
                for (int i = 0; i < ueBlockDamage.Length; i++)
                    ueBlockDamage[i].Invoke();
                SoundManager.Instance.MakeSFXPlayerSound(4);
            }
        }

        /// <summary>
        /// Set player hit event which is callback when EnemyAttacker dispare projectile
        /// </summary>
        public void SetPlayerHitListener()
        {
            // The guard keeps BeingHit subscribed at most once to the static event. A second
            // subscription would apply each hit twice.
            if (!isInBeingHit)
            {
                EnemyAttacker.hitPlayer += BeingHit;
                isInBeingHit = true;
            }
        }

        /// <summary>
        /// UnSet player hit event
        /// </summary>
        public void UnsetPlayerHitListener()
        {
            if (isInBeingHit)
            {
                EnemyAttacker.hitPlayer -= BeingHit;
                isInBeingHit = false;
            }
        }

        /// <summary>
        /// Setter can be hit, when player flying or inside portal can't belhit
        /// </summary>
        public void MakeCharacterCanBeHit(bool canBeHit)
        {
            this.canBeHit = canBeHit;
        }

        /// <summary>
        /// Control player behavior in different game stage
        /// </summary>
        /// <param name="state"></param>
        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.START:
                    SetPlayerHitListener();
                    MakeCharacterCanBeHit(true);
                    box2D.enabled = true;
                    break;
                case GameState.LOSE:
                    UnsetPlayerHitListener();
                    // After losing, the collider is off and hits are no longer received.
                    box2D.enabled = false;
                    break;
                case GameState.FINISHBOSS:
                    UnsetPlayerHitListener();
                    break;
                case GameState.REBORN:
                    // Reborn refills health to the current max through the bar.
                    SetBeginHealthBarValue(maxHealth);
                    box2D.enabled = true;
                    break;
                case GameState.COMEINPORTAL:
                    box2D.enabled = true;
                    break;
                case GameState.COMEOUTPORTAL:
                    SetPlayerHitListener();
                    MakeCharacterCanBeHit(true);
                    box2D.enabled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        void OnDestroy()
        {
            // The events are static and keep their handlers after this object is destroyed, so
            // every subscription is removed here.
            UnsetPlayerHitListener();
            GameStateManager.gameStateChanged -= GameStateCallback;
            GameplayItem.gotItem -= GotGameplayItemCallback;
        }
    }
}
