using UnityEngine;
using System.Collections;


namespace Gameplay
{
    /// <summary>
    /// Periodically spawns an ice bullet at firePos; BreakTheIce hides it and plays the break
    /// effect where it was.
    /// </summary>
    public class PetIceSkill : PetSkill
    {
        //Use for set position when spawn.
        public Transform firePos;
        public Transform iceBullet;
        public ParticleSystem brokeEffect;

        void Awake()
        {
            GameStateManager.gameStateChanged += GameStateCallback;
            // Bullet and effect are unparented so they stay in world space and are not carried
            // along by the pet.
            iceBullet.parent = null;
            brokeEffect.transform.parent = null;
            ActivateSkill();
        }
        void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;    
        }

        void GameStateCallback(GameState gameState)
        {
            switch (gameState)
            {
                case GameState.REBORN:
                case GameState.COMEOUTPORTAL:
                    ActivateSkill();
                    break;
                case GameState.LOSE:
                case GameState.COMEINPORTAL:
                    StopAllCoroutines();
                    break;
            }
        }
        public override void ActivateSkill()
        {
            StartCoroutine(DoFireIceBulletCoroutine());
        }
        IEnumerator DoFireIceBulletCoroutine()
        {
            //This uses will make the pet fire an ice bullet
            //that'll swipe every enemies and make it blind.
            while (true)
            {
                // The same bullet is reused, so a new shot repositions one still in flight.
                yield return new WaitForSeconds(DelayActivate);
                //This place the ice is in same x and y axis
                //to the Position object so it's like it generate in 
                //the same place.
                iceBullet.position = firePos.position;
                StickmanController.BladeNumber = 3;
                iceBullet.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// Breaks the ice.
        /// </summary>
        public void BreakTheIce()
        {
            brokeEffect.transform.position = iceBullet.transform.position;
            iceBullet.gameObject.SetActive(false);
            brokeEffect.Play();
        }
    }
}
