/*
 * Represents one hex tile. It turns offset grid coordinates into world positions, drives green and
 * red glow highlights through its GlowHighlight component, and draws territory borders. On Start
 * it spawns six hidden Border children around itself and stores them in the six border fields.
 * EnableBorderInfluence later claims the hex for a civilization and compares each grid neighbour's
 * owner to show or hide the facing pair of borders. It then shows the borders of sides that have
 * no neighbour. Borders read their colour from this hex's civilization field, so ownership must be
 * set before they are enabled.
 */
using JetBrains.Annotations;
using System.Collections.Generic;
using UnityEngine;
using static Civilization;

public class Hex : MonoBehaviour, ICanBeSelected
{
    /// <summary>
    /// Serialized, but Awake replaces it with the GlowHighlight on this object, so every highlight
    /// method needs that component present.
    /// </summary>
    [SerializeField] private GlowHighlight highlight;

    public bool IsSelected { get; set; }
    public bool IsGlowing { get; set; }

    public HexType hexType = HexType.Default;
    public Unit unitIn;//l'unit sur une case si il y en a une
    /// <summary>
    /// Offset grid coordinates: x is the column, z the row. ConvertOffsetToPosition places odd rows
    /// half a tile sideways from even rows.
    /// </summary>
    public Vector3Int hexCoords;//cordonné de la case

    /// <summary>
    /// World distance per coordinate step: 2 in x between columns, 1 in y, and 1.73 in z between
    /// rows.
    /// </summary>
    public static float xOffset = 2f;
    public static float yOffset = 1f;
    public static float zOffset = 1.73f;//cordonnée case par rapport a ses voisine, comme en maths en geometrie

    public static float epsilon = 0.15f;

    /// <summary>
    /// Must carry a Border component, since Start reads it from every copy it spawns.
    /// </summary>
    [SerializeField]
    public GameObject baseBorder;
    /// <summary>
    /// Owner of the tile; null means unclaimed. EnableBorderInfluence sets it, and
    /// Border.BorderColor and neighbouring hexes read it to decide colour and which edges to draw.
    /// </summary>
    public Civilization civilization;
    /// <summary>
    /// Assigned through BorderInsert at the end of Start. They stay null until Start has run, so
    /// EnableBorderInfluence must not be called before that.
    /// </summary>
    public Border borderRight;
    public Border borderLeftUp;
    public Border borderRightUp;
    public Border borderLeft;
    public Border borderLeftDown;
    public Border borderRightDown;


    /// <summary>
    /// Recomputed from hexCoords on each call rather than read from the transform.
    /// </summary>
    public Vector3 getPosition()//position monde 3D d'une case
    {
        return ConvertOffsetToPosition(hexCoords);
    }

    
    /// <summary>
    /// Parameter order is right, left-up, right-up, left, left-down, right-down, which differs from
    /// the order Start creates the borders in, so callers must match it.
    /// </summary>
    public void BorderInsert(Border br, Border blu, Border bru, Border bl, Border bld, Border brd)
    {
        borderRight = br;
        borderLeftUp = blu;
        borderRightUp = bru;
        borderLeft = bl;
        borderLeftDown = bld;
        borderRightDown = brd;
    }
    public bool IsObstacle()
    {
        return hexType == HexType.Obstacle;
    }

    /// <summary>
    /// The cast picks the ICanBeSelected member instead of this private method, so the call does
    /// not recurse.
    /// </summary>
    private void Update()
    {
        ((ICanBeSelected)this).Update();
    }

    private void Awake()
    {
        highlight = GetComponent<GlowHighlight>();
    }
    void Start()
    {
        // Récupérer les coordonnées x et y de la position globale de l'objet
        float globalX = getPosition().x;
        float globalZ = getPosition().z;
        // Utiliser les coordonnées x et y pour créer un nouveau prefab

        GameObject newPrefabR = Instantiate(baseBorder, new Vector3(globalX + 0.98f, 1, globalZ), Quaternion.identity);
        // If the prefab is active, Instantiate has already run the copy's OnEnable while myHex was
        // null, so BorderColor returned early. The link is set now for later colouring.
        newPrefabR.GetComponent<Border>().myHex = this;
        newPrefabR.name = "border Right";
        // SetParent keeps world position by default, so the border stays where it was spawned.
        newPrefabR.transform.SetParent(transform);
        // Instancier un nouveau prefab
        GameObject newPrefabL = Instantiate(baseBorder, new Vector3(globalX - 0.98f, 1, globalZ), Quaternion.identity);
        newPrefabL.GetComponent<Border>().myHex = this;
        newPrefabL.name = "border Left";
        newPrefabL.transform.SetParent(transform);

        GameObject newPrefabLeDown = Instantiate(baseBorder, new Vector3(globalX - 0.49f, 1, globalZ - 0.85f), Quaternion.Euler(new Vector3(0, -60f, 0)));
        newPrefabLeDown.GetComponent<Border>().myHex = this;
        newPrefabLeDown.name = "border Left down";
        newPrefabLeDown.transform.SetParent(transform);

        GameObject newPrefabRD = Instantiate(baseBorder, new Vector3(globalX + 0.49f, 1, globalZ - 0.85f), Quaternion.Euler(new Vector3(0, 60f, 0)));
        newPrefabRD.GetComponent<Border>().myHex = this;
        newPrefabRD.name = "border Rigth down";
        newPrefabRD.transform.SetParent(transform);

        GameObject newPrefabLUp = Instantiate(baseBorder, new Vector3(globalX - 0.49f, 1, globalZ + 0.85f), Quaternion.Euler(new Vector3(0, 60f, 0)));
        newPrefabLUp.GetComponent<Border>().myHex = this;
        newPrefabLUp.name = "border left up";
        newPrefabLUp.transform.SetParent(transform);

        GameObject newPrefab = Instantiate(baseBorder, new Vector3(globalX + 0.49f, 1, globalZ + 0.85f), Quaternion.Euler(new Vector3(0, -60f, 0)));
        newPrefab.GetComponent<Border>().myHex = this;
        newPrefab.name = "border Right Up";
        newPrefab.transform.SetParent(transform);

        BorderInsert(newPrefabR.GetComponent<Border>(), newPrefabLUp.GetComponent<Border>(), newPrefab.GetComponent<Border>(), newPrefabL.GetComponent<Border>(), newPrefabLeDown.GetComponent<Border>(), newPrefabRD.GetComponent<Border>());
        // Désactiver le prefab
        newPrefabR.SetActive(false);
        newPrefabL.SetActive(false);
        newPrefabLeDown.SetActive(false);
        newPrefabRD.SetActive(false);
        newPrefabLUp.SetActive(false);
        newPrefab.SetActive(false);

    }
    /// <summary>
    /// Selection through ICanBeSelected maps to the green glow.
    /// </summary>
    public void Select()
    {
        EnableHightLightGreen();
    }
    public void Deselect()
    {
        DisableHighlightGreen();
    }

    public void EnableHightLightGreen()
    {
        // Green glow uses the default material dictionaries and original glow colour. The red
        // methods pass the red dictionaries and colour instead, so the two highlights keep
        // separate material sets.
        highlight.ToggleGlow(true, highlight.originalMaterialDictionnary, highlight.glowMaterialDictionnary, highlight.originalGlowColor);
    }

    public void DisableHighlightGreen()
    {
        highlight.ToggleGlow(false, highlight.originalMaterialDictionnary, highlight.glowMaterialDictionnary, highlight.originalGlowColor);
    }
    public void EnableHightLightRed()
    {
        highlight.ToggleGlow(true, highlight.redOriginalMaterialDictionnary, highlight.redGlowMaterialDictionnary, highlight.redOriginalGlowColor);
    }

    public void DisableHighlightRed()
    {
        highlight.ToggleGlow(false, highlight.redOriginalMaterialDictionnary, highlight.redGlowMaterialDictionnary, highlight.redOriginalGlowColor);
    }
    internal void ResetHighlight()
    {
        // Resets using the green set's glow dictionary and colour only.
        highlight.ResetGlowLHighLight(highlight.glowMaterialDictionnary, highlight.originalGlowColor);
    }

    internal void HighlightPath()
    {
        highlight.HighLightValidPath();
    }

    public static Vector3 ConvertOffsetToPosition(Vector3Int coords)//cordonné en 3D par rapport au monde
    {
        // Odd rows lower x by one before scaling and add half an xOffset afterwards, a net shift
        // of -1 in world x. Example: (3,0,1) gives 2·2 + 1 = 5 in x and 1.73 in z, while (3,0,0)
        // gives 6, so odd rows sit half a tile left. Negative odd z leaves a remainder of -1 and
        // takes neither branch.
        if (coords.z % 2 == 1)//on met a jour le x pour les case pour ajouter les bonneces cordonnee et pas avoir une superposition
        {

            coords.x -= 1;

        }
        float posX = coords.x * xOffset;
        float posY = coords.y * yOffset;
        float posZ = coords.z * zOffset;//on applique les offset par rapport au monde
        if (coords.z % 2 == 1)//corrige l'issue de la verification du dessus
        {
            posX += xOffset / 2f;
        }


        return new Vector3(posX, posY, posZ);//on retourne la position
    }
    /// <summary>
    /// Requires Start to have run on this hex and on its neighbours, and HexGrid.grid to be set,
    /// since every border field and the grid lookup are used below.
    /// </summary>
    public void EnableBorderInfluence(Civilization civOwner)
    {
        // Set first: the neighbour comparisons and every BorderColor call below read this field.
        civilization = civOwner;
        HexGrid grid = HexGrid.grid;
        Vector3Int CoordonneeRight;
        Vector3Int CoordonneeRightUp;
        Vector3Int CoordonneeLeftUp;
        Vector3Int CoordonneeLeft;
        Vector3Int CoordonneeLeftDown;
        Vector3Int CoordonneeRightDown;
        // Each vector is this hex's coordinates minus a neighbour's. The set differs by row parity
        // because odd rows are shifted; slot 0 is the neighbour at (x+1, z-1) on even rows but (x,
        // z-1) on odd rows. Only the slot index decides which border is used, not the variable
        // names.
        if (hexCoords.z % 2 == 0)
        {
            CoordonneeRight = new Vector3Int(-1, 0, 1);
            CoordonneeRightUp = new Vector3Int(0, 0, 1);
            CoordonneeLeftUp = new Vector3Int(1, 0, 0);
            CoordonneeLeft = new Vector3Int(0, 0, -1);
            CoordonneeLeftDown = new Vector3Int(-1, 0, -1);
            CoordonneeRightDown = new Vector3Int(-1, 0, 0);
        }
        else
        {
            CoordonneeRight = new Vector3Int(0, 0, 1);
            CoordonneeRightUp = new Vector3Int(1, 0, 1);
            CoordonneeLeftUp = new Vector3Int(1, 0, 0);
            CoordonneeLeft = new Vector3Int(1, 0, -1);
            CoordonneeLeftDown = new Vector3Int(0, 0, -1);
            CoordonneeRightDown = new Vector3Int(-1, 0, 0);
        }


        // Records which of the six sides found a neighbour; sides left false are map edges, drawn
        // after the loop.
        bool[] sideBorders = new bool[6];
        
        foreach (Vector3Int voisinCoordinates in grid.GetNeighboursFor(hexCoords, new List<Direction> { Direction.All }))
        {
            
            // Example: this hex at (4,0,2) and neighbour (5,0,1) give (-1,0,1), slot 0 on an even
            // row. The neighbour lies 1 right and 1.73 down in world space, so slot 0 uses this
            // hex's right-down border and the neighbour's left-up one.
            Vector3Int Cordoffset = this.hexCoords - voisinCoordinates;
            int numCordoffset = 0;
            if (Cordoffset == CoordonneeRight)
            {
                sideBorders[0] = true;   
                numCordoffset = 0;
            }
            else if(Cordoffset == CoordonneeRightUp)
            {
                sideBorders[1] = true;
                numCordoffset = 1;
            }
            else if(Cordoffset == CoordonneeLeftUp)
            {
                sideBorders[2] = true;
                numCordoffset = 2;
            }
            else if (Cordoffset == CoordonneeLeft)
            {
                sideBorders[3] = true;
                numCordoffset = 3;
            }
            else if(Cordoffset == CoordonneeLeftDown)
            {
                sideBorders[4] = true;
                numCordoffset = 4;
            }
            else if(Cordoffset == CoordonneeRightDown)
            {
                sideBorders[5] = true;
                numCordoffset = 5;
            }
            Hex voisinHex = grid.GetTileAt(voisinCoordinates);
            // Unclaimed or foreign neighbour makes this side a frontier: this hex's facing border
            // is shown. If another civilization owns the neighbour, its facing border is shown
            // too, coloured with its own civilization by BorderColor.
            if(voisinHex.civilization == null || civilization != voisinHex.civilization)
            {
                // Each slot pairs an edge of this hex with the opposite edge of the neighbour:
                // right-down with left-up, left-down with right-up, left with right, and the
                // reverse for slots 3 to 5.
                switch (numCordoffset)
                {
                    case 0:
                        borderRightDown.BorderColor();
                        borderRightDown.gameObject.SetActive(true);
                        if (voisinHex.civilization != null)
                        {
                            voisinHex.borderLeftUp.BorderColor();
                            voisinHex.borderLeftUp.gameObject.SetActive(true);
                        }
                        break;
                    case 1:
                        borderLeftDown.BorderColor();
                        borderLeftDown.gameObject.SetActive(true);
                        if (voisinHex.civilization != null)
                        {
                            voisinHex.borderRightUp.BorderColor();
                            voisinHex.borderRightUp.gameObject.SetActive(true);
                        }
                        break;
                    case 2:
                        borderLeft.BorderColor();
                        borderLeft.gameObject.SetActive(true);
                        if (voisinHex.civilization != null)
                        {
                            voisinHex.borderRight.BorderColor();
                            voisinHex.borderRight.gameObject.SetActive(true);
                        }
                        break;
                    case 3:
                        borderLeftUp.BorderColor();
                        borderLeftUp.gameObject.SetActive(true);
                        if (voisinHex.civilization != null)
                        {
                            voisinHex.borderRightDown.BorderColor();
                            voisinHex.borderRightDown.gameObject.SetActive(true);
                        }
                        break;
                    case 4:
                        borderRightUp.BorderColor();
                        borderRightUp.gameObject.SetActive(true);
                        if (voisinHex.civilization != null)
                        {
                            voisinHex.borderLeftDown.BorderColor();
                            voisinHex.borderLeftDown.gameObject.SetActive(true);
                        }
                        break;
                    case 5:
                        borderRight.BorderColor();
                        borderRight.gameObject.SetActive(true);
                        if (voisinHex.civilization != null)
                        {
                            voisinHex.borderLeft.BorderColor();
                            voisinHex.borderLeft.gameObject.SetActive(true);
                        }
                        break;

                }
            }
            else
            {
                // Same owner on both sides means the shared edge is inside one territory. Both
                // facing borders are hidden, including one the neighbour showed when it was
                // claimed earlier.
                switch (numCordoffset)
                {
                    case 0:
                        borderRightDown.gameObject.SetActive(false);

                        voisinHex.borderLeftUp.gameObject.SetActive(false);

                        break;
                    case 1:
                        borderLeftDown.gameObject.SetActive(false);

                        voisinHex.borderRightUp.gameObject.SetActive(false);

                        break;
                    case 2:
                        borderLeft.gameObject.SetActive(false);

                        voisinHex.borderRight.gameObject.SetActive(false);

                        break;
                    case 3:
                        borderLeftUp.gameObject.SetActive(false);

                        voisinHex.borderRightDown.gameObject.SetActive(false);

                        break;
                    case 4:
                        borderRightUp.gameObject.SetActive(false);

                        voisinHex.borderLeftDown.gameObject.SetActive(false);

                        break;
                    case 5:
                        borderRight.gameObject.SetActive(false);

                        voisinHex.borderLeft.gameObject.SetActive(false);

                        break;

                }
            }

            
        }
        // Walks the slots in the same order as numCordoffset, so a side without a neighbour gets
        // the same border the loop would have shown for it.
        int numSideBorder = 0;
        foreach (bool sideBorder in sideBorders)
        {
            if (!sideBorder)
            {
                switch (numSideBorder)
                {
                    case 0:
                        borderRightDown.BorderColor();
                        borderRightDown.gameObject.SetActive(true);
                        break;
                    case 1:
                        borderLeftDown.BorderColor();
                        borderLeftDown.gameObject.SetActive(true);
                        break;
                    case 2:
                        borderLeft.BorderColor();
                        borderLeft.gameObject.SetActive(true);
                        break;
                    case 3:
                        borderLeftUp.BorderColor();
                        borderLeftUp.gameObject.SetActive(true);
                        break;
                    case 4:
                        borderRightUp.BorderColor();
                        borderRightUp.gameObject.SetActive(true);
                        break;
                    case 5:
                        borderRight.BorderColor();
                        borderRight.gameObject.SetActive(true);
                        break;

                }
            }
            numSideBorder++;
        }

    }

}
