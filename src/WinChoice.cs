/*
 * Hooks the two buttons to the bad and good comic endings through SceneLoader at start, and
 * removes every listener from both buttons on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinChoice : MonoBehaviour
{
    [SerializeField]
    private Button BadBtn;

    [SerializeField]
    private Button GoodBtn;    

    void Start()
    {
        BadBtn.onClick.AddListener(() => SceneLoader.StartComicWinBad());
        GoodBtn.onClick.AddListener(() => SceneLoader.StartComicWinGood());
    }

    private void OnDestroy()
    {
        BadBtn.onClick.RemoveAllListeners();
        GoodBtn.onClick.RemoveAllListeners();
    }
}
