/*
 * Holds one player's avatar, name and score UI; Disable blanks both texts but leaves the avatar.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomePlayer : MonoBehaviour
{
    public Image playerAvatar;
    public Text playerName;
    public Text playerScore;
    public void Disable()
    {
        playerScore.text = string.Empty;
        playerName.text = string.Empty;
    }
}
