/*
 * Holds the in-game HUD buttons, texts and job panels, and exposes the last awoken instance
 * through the static canvasSpell field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CanvasSpell : MonoBehaviour
{
    public static CanvasSpell canvasSpell;

    public Button button1;
    public Button button2;
    public Button button12;
    public GameObject InGameHud;
    public GameObject JobList;
    public GameObject mineUI;
    public TMP_Text money;
    public TMP_Text timeUnit;

    private void Awake()
    {
        canvasSpell = this;
    }
}
