/*
 * Sets up the power-ups the player has bought before the run. For each entry in the saved bought
 * list, it shows the matching button where one exists and passes itself to the matching
 * ActivePowerUp. The jetpack has no button, and its object is destroyed if it was not set up. All
 * three are notified when the scene is destroyed.
 */
using UnityEngine;

namespace Gameplay
{
    public class PowerUpManager : MonoBehaviour
    {
        public ActivePowerUp activePowerUpMagnet;
        public ActivePowerUp activePowerUpDoubleGold;
        public ActivePowerUp activePowerUpJetPack;

        [SerializeField]
        GameObject buttonMagnet;
        [SerializeField]
        GameObject buttonDoubleGold;

        void Awake()
        {
            GetListPowerUp();
        }

        void OnDestroy()
        {
            activePowerUpJetPack.OnSceneDestroy();
            activePowerUpMagnet.OnSceneDestroy();
            activePowerUpDoubleGold.OnSceneDestroy();
        }

        void GetListPowerUp()
        {
            for (int i = 0; i < BinaryDataManager.Instance.BoughtPowerUpData.listBoughtPowerUp.Count; i++)
            {
                switch (BinaryDataManager.Instance.BoughtPowerUpData.listBoughtPowerUp[i])
                {
                    case EPowerUp.MAGNET:
                        buttonMagnet.SetActive(true);
                        activePowerUpMagnet.SetActiveTheSkill(this);
                        break;
                    case EPowerUp.DOUBLEGOLD:
                        buttonDoubleGold.SetActive(true);
                        activePowerUpDoubleGold.SetActiveTheSkill(this);
                        break;
                    case EPowerUp.JETPACK:
                        activePowerUpJetPack.SetActiveTheSkill(this);
                        break;
                }
            }

            // A null powerUpManager on the jetpack after the loop is taken to mean the jetpack was
            // not set up by the loop.
            if(activePowerUpJetPack.powerUpManager == null)
            {
                Destroy(activePowerUpJetPack.gameObject);
            }
        }


        public void RemoveSpecificBoughtPowerUp(EPowerUp ePowerUp)
        {
            // List.Remove drops only the first matching entry and does nothing if there is no
            // match.
            BinaryDataManager.Instance.BoughtPowerUpData.listBoughtPowerUp.Remove(ePowerUp);
        }

    }
}
