/*
 * Is one row of a job's resource list. Init fills the name, quantity and colour, wires the Mine
 * and Sell buttons, and subscribes to JobUI.leaveJobUI so that leaving the job screen destroys the
 * row. Mine and Sell first store this row as PlayerController.me.actualRessoruceModified, then
 * send the command with the resource id and the login.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JobActionRessourceScrollItem : MonoBehaviour
{
    public TMP_Text ressourceName;
    public TMP_Text ressourceNb;
    public Image ressourceImage;
    public Button mineButton;
    public Button sellButton;
    public RessourceData ressourceData;

    //subscribed here and not in Start: the items of a hidden tab are destroyed too
    public void Init(RessourceData ressource)
    {
        ressourceData = ressource;
        ressourceName.text = ressource.Name;
        ressourceNb.text = ressource.Quantity.ToString();
        // A "#" is prepended, so ColorRessource is stored without it: "FF8800" is parsed as
        // "#FF8800".
        ColorUtility.TryParseHtmlString("#" + ressource.ColorRessource, out Color color);
        ressourceImage.color = color;
        mineButton.onClick.AddListener(Mine);
        sellButton.onClick.AddListener(Sell);
        JobUI.leaveJobUI += DestroyThis;
    }

    private void OnDestroy()
    {
        JobUI.leaveJobUI -= DestroyThis;
    }

    public void Mine()
    {
        PlayerController.me.actualRessoruceModified = this;
        PlayerController.me.CmdMine(ressourceData.Id, PlayerController.me.loginName);
    }

    public void Sell()
    {
        PlayerController.me.actualRessoruceModified = this;
        PlayerController.me.CmdSellRessource(ressourceData.Id, ressourceData.Price, PlayerController.me.loginName);
    }

    public void DestroyThis()
    {
        // OnDestroy unsubscribes as well; removing a handler that is no longer subscribed leaves
        // the event unchanged.
        JobUI.leaveJobUI -= DestroyThis;
        Destroy(this.gameObject);
    }
}
