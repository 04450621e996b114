/*
 * Keeps a TMP_Text in sync with one Unity Localization table entry. It reuses or adds a
 * LocalizeStringEvent and copies each updated string into the text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;

[RequireComponent(typeof(TMP_Text))]
public class LocalizedText : MonoBehaviour
{
    [SerializeField] private string entryKey;
    [SerializeField] private string tableReference = "MyLocalizationTable";

    private TMP_Text textComponent;
    private LocalizeStringEvent localizeEvent;

    private void Awake()
    {
        textComponent = GetComponent<TMP_Text>();
        localizeEvent = gameObject.GetComponent<LocalizeStringEvent>();
        if (localizeEvent == null)
            localizeEvent = gameObject.AddComponent<LocalizeStringEvent>();

        localizeEvent.StringReference.TableReference = tableReference;
        localizeEvent.StringReference.TableEntryReference = entryKey;

        localizeEvent.OnUpdateString.AddListener(OnStringUpdated);
    }

    private void OnEnable()
    {
        // Refreshing on enable fills the text with the current translation each time the object is
        // shown.
        localizeEvent?.RefreshString();
    }

    private void OnStringUpdated(string translatedText)
    {
        textComponent.text = translatedText;
    }

    public void SetKey(string newKey)
    {
        entryKey = newKey;
        // Both the field and the string reference change, and then a refresh pushes the new
        // entry's text right away.
        localizeEvent.StringReference.TableEntryReference = newKey;
        localizeEvent.RefreshString();
    }

    private void OnDestroy()
    {
        if (localizeEvent != null)
            localizeEvent.OnUpdateString.RemoveListener(OnStringUpdated);
    }
}
