/*
 * Fills a room button's icons and cost label from a RoomConfig, and toggles whether the button can
 * be clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RoomButton : MonoBehaviour
{
    [SerializeField] private Image iconImage;
    [SerializeField] private Image centerIconImage;
    [SerializeField] private TMP_Text costText;
    public Button btn;

    public void SetupRoomButton(RoomConfig room)
    {
        iconImage.sprite = room.icon;
        centerIconImage.sprite = room.centerIcon;
        if (costText != null)
            costText.text = room.cost.ToString();
    }

    public void SetupRoomButton(RoomConfig room, int addScore)
    {
        iconImage.sprite = room.icon;
        centerIconImage.sprite = room.centerIcon;
        if (costText != null)
        {
            // The shown value is cost plus addScore, with a plus sign only when positive. For
            // example, cost 5 and addScore -2 show +3, cost -4 and addScore 1 show -3, and zero
            // shows 0.
            int cost = room.cost + addScore;

            if(cost > 0)
                costText.text = $"+{cost}";
            else
                costText.text = $"{cost}";
        }
    }

    public void SetInactive()
    {
        btn.interactable = false;
    }

    public void SetActive()
    {
        btn.interactable = true;
    }
}
