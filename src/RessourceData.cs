/*
 * Holds one resource: its definition fields, a per-player Quantity, and optional extra data as a
 * SimpleJSON object.
 */
using SimpleJSON;
using UnityEngine;

public class RessourceData
{
    public int Id;
    public int Quantity;
    public string Name;
    public int Level;
    public int Price;
    /// <summary>
    /// The only constructor assigns Job and TimeUnit, so these initial values are always replaced.
    /// </summary>
    public int Job = 2;
    public int TimeUnit = 4;
    public string ColorRessource;
    public string Type;
    public bool IsCritical;
    public string Quality;

    public JSONObject OtherInfo;

    public RessourceData(int id, int quantity, string name, int level, int price, int job, int timeUnit, string colorRessource, JSONObject otherInfo, string type, bool isCritical, string quality)
    {
        Id = id;
        Quantity = quantity;
        Name = name;
        Level = level;
        Price = price;
        Job = job;
        TimeUnit = timeUnit;
        ColorRessource = colorRessource;
        
        // Both branches store otherInfo as given, so null stays null.
        if (otherInfo == null)
        {
            OtherInfo = null;
        }
        else
        {
            OtherInfo = otherInfo;
        }

        Type = type;
        IsCritical = isCritical;
        Quality = quality;
    }
}
