/*
 * Holds the image and quantity text used to show one required resource.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RessourceUI:MonoBehaviour
{
    public Image Image;
    [SerializeField]
    public TMP_Text QuantityNeed;

}
