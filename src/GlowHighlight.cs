/*
 * Swaps the renderers on this object between their own materials and glow copies. Awake stores,
 * for each Renderer, its original materials and two sets of copies of glowMaterial, one green and
 * one red, so glowMaterial must be set before Awake runs. ToggleGlow shows one dictionary or the
 * other and records whether the object is glowing. HighLightValidPath turns the green copies cyan
 * and shows them. ResetGlowLHighLight gives them a colour back and keeps them showing only while
 * the object is glowing.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlowHighlight : MonoBehaviour
{
    public Dictionary<Renderer, Material[]> originalMaterialDictionnary = new Dictionary<Renderer, Material[]>();
    public Dictionary<Renderer, Material[]> glowMaterialDictionnary = new Dictionary<Renderer, Material[]>();
    public Dictionary<Renderer, Material[]> redOriginalMaterialDictionnary = new Dictionary<Renderer, Material[]>();
    public Dictionary<Renderer, Material[]> redGlowMaterialDictionnary = new Dictionary<Renderer, Material[]>();

    public Material glowMaterial;
    public Color originalGlowColor = Color.green;
    public Color redOriginalGlowColor = Color.red;
    public Color validPathColor = Color.cyan;

    private bool isGlowing;

    private void Awake()
    {
        foreach (Renderer renderer in GetComponents<Renderer>())
        {
            originalMaterialDictionnary.Add(renderer, renderer.sharedMaterials);
            redOriginalMaterialDictionnary.Add(renderer, renderer.sharedMaterials);
            glowMaterialDictionnary.Add(renderer, GlowMaterials(renderer, originalGlowColor));
            redGlowMaterialDictionnary.Add(renderer, GlowMaterials(renderer, redOriginalGlowColor));
        }
    }

    private Material[] GlowMaterials(Renderer renderer, Color color)
    {
        // Makes one copy for each material slot, so a renderer with two materials gets two glow
        // copies.
        Material[] glowMaterials = new Material[renderer.sharedMaterials.Length];
        for (int i = 0; i < glowMaterials.Length; i++)
        {
            glowMaterials[i] = new Material(glowMaterial);
            glowMaterials[i].SetColor("_GlowColor", color);
        }
        return glowMaterials;
    }

    public void ToggleGlow(bool state, Dictionary<Renderer, Material[]> originalMaterials, Dictionary<Renderer, Material[]> glowMaterials, Color glowColor)
    {
        isGlowing = state;
        foreach (Renderer renderer in originalMaterials.Keys)
        {
            // The colour is set on every call, so copies that HighLightValidPath turned cyan get
            // the requested colour back before they are shown.
            SetGlowColor(glowMaterials[renderer], glowColor);
            renderer.materials = state ? glowMaterials[renderer] : originalMaterials[renderer];
        }
    }

    //path colour off: back to the glow colour when selected, else to the original materials
    public void ResetGlowLHighLight(Dictionary<Renderer, Material[]> glowMaterials, Color glowColor)
    {
        foreach (Renderer renderer in glowMaterials.Keys)
        {
            SetGlowColor(glowMaterials[renderer], glowColor);
            // While the object is glowing, its renderers keep the glow copies, now recoloured.
            if (!isGlowing)
            {
                renderer.materials = originalMaterialDictionnary[renderer];
            }
        }
    }

    public void HighLightValidPath()
    {
        foreach (Renderer renderer in glowMaterialDictionnary.Keys)
        {
            SetGlowColor(glowMaterialDictionnary[renderer], validPathColor);
            renderer.materials = glowMaterialDictionnary[renderer];
        }
    }

    private void SetGlowColor(Material[] materials, Color color)
    {
        foreach (Material material in materials)
        {
            material.SetColor("_GlowColor", color);
        }
    }
}
