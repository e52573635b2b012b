/*
 * A networked, selectable map piece. Its Update runs the interface's default Update, which glows
 * the unit green through its GlowHighlight when selected and stops when deselected. Awake finds
 * the GlowHighlight on the same object and creates the unit's RangeSystem. Move spends one move
 * per hex of the path the RangeSystem last showed.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public class Unit : NetworkBehaviour, ICanBeSelected
{
    [SerializeField] private GlowHighlight highlight;

    public bool IsSelected { get; set; }
    public bool IsGlowing { get; set; }

    public Hex hex;
    public Civilization civilization;
    public int movementPoints = 3;//moves a turn
    public int movementPointsLeft = 3;
    public RangeSystem rangeSystem;
    public List<UnitAuthorizedAction> unitAuthorizedActions = new List<UnitAuthorizedAction>();

    protected virtual void Awake()
    {
        highlight = GetComponent<GlowHighlight>();
        rangeSystem = new RangeSystem(this);
    }

    /// <summary>
    /// The cast is needed because a default interface method can only be called through the
    /// interface type.
    /// </summary>
    private void Update()
    {
        ((ICanBeSelected)this).Update();
    }

    public void Select()
    {
        highlight.ToggleGlow(true, highlight.originalMaterialDictionnary, highlight.glowMaterialDictionnary, highlight.originalGlowColor);
    }

    public void Deselect()
    {
        highlight.ToggleGlow(false, highlight.originalMaterialDictionnary, highlight.glowMaterialDictionnary, highlight.originalGlowColor);
    }

    //walks the path shown, hex by hex; with none shown the red target stays
    public void Move()
    {
        List<Hex> path = rangeSystem.path;
        if (path.Count == 0) { return; }
        // ResetPath clears the highlights and assigns a new list, so the local path still holds
        // the steps to walk.
        rangeSystem.ResetPath();
        foreach (Hex next in path)
        {
            hex.unitIn = null;
            hex = next;
            hex.unitIn = this;
            transform.position = hex.getPosition() + Vector3.up;
        }
        movementPointsLeft -= path.Count;
    }
}
