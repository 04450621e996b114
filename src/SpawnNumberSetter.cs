/*
 * Supplies digit sprites by number. Before the first scene loads, it loads the sprites under
 * Resources "Sprites/UI/numbers" and files each one named "numbers_" plus an index into a shared
 * table. GetNumberSprite reads that table and loads it first if needed.
 */
using UnityEngine;

public class SpawnNumberSetter : MonoBehaviour
{
    /// <summary>
    /// Slots 0 to 8. A slot stays null if no sprite with that index was found.
    /// </summary>
    private static Sprite[] numberSprites = new Sprite[9];
    private static bool isInitialized = false;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Initialize()
    {
        // GetNumberSprite may also call this, so a second run returns at once.
        if (isInitialized) return;

        Sprite[] sprites = Resources.LoadAll<Sprite>("Sprites/UI/numbers");
        if (sprites == null || sprites.Length == 0)
        {
            // Returns without setting isInitialized, so each later GetNumberSprite call retries
            // the load.
            Debug.LogError("sprite numbers.png not found!");
            return;
        }

        foreach (var sprite in sprites)
        {
            string spriteName = sprite.name;
            if (spriteName.StartsWith("numbers_"))
            {
                // The text after the eight-character prefix is the index, so "numbers_3" gives 3.
                // Names that don't parse, or fall outside 0 to 8, are skipped.
                if (int.TryParse(spriteName.Substring(8), out int index))
                {
                    if (index >= 0 && index < numberSprites.Length)
                    {
                        numberSprites[index] = sprite;
                    }
                }
            }
        }

        isInitialized = true;
    }

    public static Sprite GetNumberSprite(int number)
    {
        if (!isInitialized)
        {
            Initialize();
        }

        if (number >= 0 && number < numberSprites.Length)
        {
            return numberSprites[number];
        }

        // Numbers outside 0 to 8 give null, just as an empty slot does.
        return null;
    }
}
