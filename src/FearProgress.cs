/*
 * Shows a row of fear icons filled up to a loss counter. The counter rises on each player loss and
 * falls on each win, and going past the configured maximum resets it and ends the game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FearProgress : MonoBehaviour
{
    private Color activeColor = Color.white;
    private Color inactiveColor = Color.black;

    private int maxFearCount;
    int looseScore;

    [SerializeField] GameObject iconPrefab;
    [SerializeField] Transform iconsContainer;
    private List<Image> icons = new List<Image>();

    private void Start()
    {
        looseScore = 0;
        maxFearCount = ServiceLocator.Get<ProgressManager>().gameConfig.fearProgress;
        SubscribeDependencies();
        CreateIcons();
        UpdateUI();
    }

    private void SubscribeDependencies()
    {
        EventBus.OnPlayerLoose += OnPlayerLoose;
        EventBus.OnPlayerWin += OnPlayerWin;
    }

    private void UnsubscribeDependencies()
    {
        EventBus.OnPlayerLoose -= OnPlayerLoose;
        EventBus.OnPlayerWin -= OnPlayerWin;
    }

    private void UpdateUI()
    {
        for (int i = 0; i < icons.Count; i++)
        {
            // Icons whose index is below looseScore are lit; for example, looseScore 2 lights
            // icons 0 and 1.
            icons[i].color = (i < looseScore) ? activeColor : inactiveColor;
        }
    }

    private void CreateIcons()
    {

        foreach(Transform t in iconsContainer)
        {
            Destroy(t.gameObject);
        }

        icons.Clear();

        for (int i = 0; i < maxFearCount; i++)
        {
            GameObject newIcon = Instantiate(iconPrefab, iconsContainer);
            // Each icon's Image is taken from a child named Icon. Prefabs without one are logged
            // and left out, so icons can hold fewer entries than maxFearCount.
            Image imageComponent = newIcon.transform.Find("Icon")?.GetComponent<Image>();
            if (imageComponent != null)
            {
                icons.Add(imageComponent);
            }
            else
            {
                Debug.LogError("[FearProgress] Icon prefab must have an Image component!");
            }
        }
    }

    private void OnPlayerWin()
    {
        // Wins never push the counter below zero.
        if (looseScore != 0) looseScore -= 1;
        UpdateUI();
    }

    private void OnPlayerLoose()
    {
        looseScore += 1;
        // With maxFearCount 3, the fourth loss reaches 4, which resets the counter to 0 and raises
        // the game end event.
        if(looseScore > maxFearCount)
        {
            looseScore = 0;
            EventBus.TriggerGameEnd();
        }
        UpdateUI();
    }

    private void OnDestroy()
    {
        UnsubscribeDependencies();
    }
}
