/*
 * Tints one edge marker of a hex with the owning civilization's colour whenever it is enabled, and
 * does nothing while the hex is unowned.
 */
using UnityEngine;

public class Border : MonoBehaviour
{
    public Hex myHex;
    public void OnEnable()
    {
        BorderColor();
    }
    public void BorderColor()
    {
        if (myHex == null)
        {
            return;
        }
        if (myHex.civilization != null)
        {
            gameObject.GetComponent<Renderer>().material.SetColor("_BaseColor", myHex.civilization.civColor);
        }
        
    }
}
