/*
 * Networked player object for a Mirror game: one instance per connection. It persists across scene
 * loads and, for the owning client, drives an RTS-style camera and unit selection in "gameScene".
 * Resource jobs run as commands on the server, which changes the resource dictionary, money and
 * the database, then updates the owning client through target RPCs. `Start` waits for the
 * scene-loaded event when not yet in the game scene. Once there, the owning client builds the map
 * if it is not the server and asks the server to link its `Civilization`. Input actions go through
 * that linked civilization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Mirror;
using UnityEngine.UI;
using SimpleJSON;
using Image = UnityEngine.UI.Image;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class PlayerController : NetworkBehaviour
{
    [SyncVar]
    public string loginName;


    public Camera mainCamera;
    /// <summary>
    /// Only colliders on these layers can be picked by `FindTarget`, for both selection and path
    /// targets.
    /// </summary>
    public LayerMask selectionMask;
    /// <summary>
    /// Pan speed in world units per second; it also scales pitch and yaw speed in `DetectInput`.
    /// </summary>
    public float moveSpeedCamera = 15f;

    public RoomBattleManager roomBattleManager;

    public GameObject selectedObject;

    [SyncVar]
    public Civilization civilization;
    /// <summary>
    /// Set in `Start` only for the locally owned player, so on each client it points to that
    /// client's own controller.
    /// </summary>
    public static PlayerController me;


    public bool activTurn = false;


    /// <summary>
    /// The hook runs on clients when the server changes the value, and
    /// `AuthorityHandlePartyOwnerStateUpdated` forwards it only on the owning client.
    /// </summary>
    [SerializeField]
    [SyncVar(hook = nameof(AuthorityHandlePartyOwnerStateUpdated))]
    private bool isPartyOwner = false;

    public PlayerData playerData; 
    /// <summary>
    /// /////Carac
    /// </summary>
    
    public int level; 
    /// <summary>
    /// Gathering stats compared against a 1–99 roll in `QuantityCalcul`.
    /// </summary>
    public int Strenght = 50;
    public int Agility = 50;
    public int Intellect = 10;
    public int Stamina = 50;
    public int Spirit = 50;
    public int Charisma = 50;

    //////Jobs
    public Dictionary<int, RessourceData> ressourceDictionnary = new Dictionary<int, RessourceData>();
    /// <summary>
    /// UI row whose count text `TargetRpcAddRessource` rewrites; it must be set before a mine or
    /// sell command is sent, and both reply RPCs clear it.
    /// </summary>
    public JobActionRessourceScrollItem actualRessoruceModified;

    [SyncVar]
    public int money;

    [SyncVar]
    public int timeUnit;

    public static event Action<bool> AuthorityOnPartyOwnerStateUpdated;
    
    public static event Action ClientOnInfoUpdated;

   
    /// <summary>
    /// Rolls a 1–99 integer and, when the roll does not exceed the chosen stat, yields 1 plus a
    /// tenth of the margin. Example: stat 50, roll 23 gives 1 + 27/10 = 3. Roll 50 gives 1, and
    /// roll 60 gives 0. With Intellect 10, only rolls 1–10 succeed.
    /// </summary>
    public int QuantityCalcul(RessourceData ressource)
    {
        int randomNumber = Random.Range(1, 100);

        Debug.Log(randomNumber);
        // Intellect is the default; Strenght is used only when the first entry of the resource's
        // "Stats" array is exactly "Strength".
        int stat = Intellect;
        Debug.Log(ressource.OtherInfo);
        Debug.Log(ressource.OtherInfo["Stats"].AsArray[0]);
        if (ressource.OtherInfo["Stats"][0].Value == "Strength")
        {
            Debug.Log("vrai");
            stat = Strenght;
        }
        if (stat - randomNumber < 0) return 0;
        return 1 + Mathf.FloorToInt((stat - randomNumber) / 10);
    }

    /// <summary>
    /// Doubles backslashes and single quotes so the value can sit inside a quoted SQL literal; null
    /// becomes an empty string.
    /// </summary>
    private static string EscapeSql(string value)
    {
        if (value == null) { return ""; }
        return value.Replace("\\", "\\\\").Replace("'", "''");
    }

    //Ressource and Job
    [Command]
    public void CmdMine(int mineRessoruce, string login)
    {
        // Runs on the server, so the roll uses the server copy of the stats and dictionary; the
        // key must exist or the lookup throws.
        int quantity = QuantityCalcul(ressourceDictionnary[mineRessoruce]);

        ressourceDictionnary[mineRessoruce].Quantity+=quantity;
        
        // The quantity sent may be 0, in which case the client only refreshes its label.
        TargetRpcAddRessource(gameObject.GetComponent<NetworkIdentity>().connectionToClient, mineRessoruce, quantity);
        //DataBase
        int nb = ressourceDictionnary[mineRessoruce].Quantity;
        int id = ressourceDictionnary[mineRessoruce].Id;
        // The row is upserted with the new total, keyed by loginName; nothing is written while the
        // total is still zero.
        if (MyNetworkManager.usedb && nb!=0) {
            string q = "INSERT INTO RessourcePlayer (idPlayer, idRessource, quantity) VALUES ('" + EscapeSql(loginName) + "', '" + id.ToString() + "'," + nb.ToString() + ") ON DUPLICATE KEY UPDATE quantity = " + nb.ToString();
            DataConnector.dataConnector.ReadSQL(q);
        }

    }

    [Command]
    public void CmdSellRessource(int mineRessoruce, int sellPrice, string login)
    {
        // Selling needs at least one unit; otherwise the client is told to drop its pending UI row
        // and nothing changes.
        if (ressourceDictionnary[mineRessoruce].Quantity < 1) {
            TargetRpcRefuseAction(gameObject.GetComponent<NetworkIdentity>().connectionToClient);
            return; 
        }
        ressourceDictionnary[mineRessoruce].Quantity-=1;
        // Each call sells exactly one unit for the resource's own Price; money is a SyncVar, so
        // clients receive the new total automatically.
        money += ressourceDictionnary[mineRessoruce].Price;

        if (MyNetworkManager.usedb)
        {
            string q = "Update Player Set money = " + money.ToString() + " where login like '" + EscapeSql(loginName) + "'";
            DataConnector.dataConnector.ReadSQL(q);
        }
        // -1 mirrors the single unit removed on the server.
        TargetRpcAddRessource(gameObject.GetComponent<NetworkIdentity>().connectionToClient, mineRessoruce, -1);

        //DataBase
        int nb = ressourceDictionnary[mineRessoruce].Quantity;
        int id = ressourceDictionnary[mineRessoruce].Id;
        if (MyNetworkManager.usedb)
        {
            string q = "INSERT INTO RessourcePlayer (idPlayer, idRessource, quantity) VALUES ('" + EscapeSql(loginName) + "', '" + id.ToString() + "'," + nb.ToString() + ") ON DUPLICATE KEY UPDATE quantity = " + nb.ToString();
            DataConnector.dataConnector.ReadSQL(q);
        }

    }

    //Get back target
    [TargetRpc]
    public void TargetRpcAddRessource(NetworkConnection target, int mineRessoruce, int quantity)
    {


        // On a host the server and client share this dictionary, which the command has already
        // changed, so adding again would count twice.
        if (!netIdentity.isServer)
        {
            ressourceDictionnary[mineRessoruce].Quantity += quantity;
        }
        
        // Reads actualRessoruceModified, so it must still be set when this arrives.
        actualRessoruceModified.ressourceNb.text = ressourceDictionnary[mineRessoruce].Quantity.ToString();
        actualRessoruceModified = null;
    }


    [TargetRpc]
    public void TargetRpcRefuseAction(NetworkConnection target)
    {
        actualRessoruceModified = null;
    }


    ////End Ressource Job

    private void AuthorityHandlePartyOwnerStateUpdated(bool oldState, bool newState)
    {
        // SyncVar hooks fire on every client; only the owner raises the static event.
        if (!isOwned) { return; }
        AuthorityOnPartyOwnerStateUpdated?.Invoke(newState);
    }

    public bool GetIsPartyOwner()
    {
        return isPartyOwner;
    }

    [Server]
    public void SetPartyOwner(bool state)
    {
        isPartyOwner = state;
    }
    [Command]
    public void CmdStartGame()
    {
        // Only the party owner may start the game; requests from other players are ignored.
        if (!isPartyOwner) { return; }
        ((MyNetworkManager)NetworkManager.singleton).StartGame();
    }
    private void Awake()
    {
        // Keeps the player alive from the lobby into gameScene, which is why Start may have to
        // wait for the scene-loaded event.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Fills money and timeUnit on the controller passed in, not necessarily this one.
    /// </summary>
    public IEnumerator PlayerInfo(PlayerController me)
    {
        // Polls once per frame until the DataConnector singleton exists, since the form fields
        // come from it.
        while (DataConnector.dataConnector == null) { yield return null; } 
        WWWForm form = new WWWForm();
        form.AddField("login", me.loginName);
        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);
        // The request goes to PlayerData.php on the configured host and scheme, with the login and
        // the connector's database settings in the form.
        string urlS = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/PlayerData.php";
        using (UnityWebRequest uwr = UnityWebRequest.Post(urlS, form))
        {
            // Request and wait for the
            // desired page.

            yield return uwr.SendWebRequest();

            if (uwr.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(uwr.error);
            }
            else
            {
                JSONArray playerDatajson = JSON.Parse(uwr.downloadHandler.text) as JSONArray;

                if (playerDatajson != null)
                {
                    // Each element overwrites the same two fields, so with several rows the last
                    // wins; an empty array leaves them unchanged, and a non-numeric value makes
                    // int.Parse throw.
                    for (int i = 0; i < playerDatajson.Count; i++)
                    {
                        me.money = int.Parse(playerDatajson[i]["money"].Value);
                        me.timeUnit = int.Parse(playerDatajson[i]["timeUnit"].Value);
                       
                
                    }
                }

            }
        }
    }

    public override void OnStartClient()
    {
        // Only pure clients register here, and OnStopClient removes only client-only instances to
        // match.
        if (NetworkServer.active) { return; }
        ((MyNetworkManager)NetworkManager.singleton).Players.Add(this);
    }

    public override void OnStopClient()
    {
        // Fired before the guard so listeners hear of every stopping player, host included.
        ClientOnInfoUpdated?.Invoke();
        if (!isClientOnly) { return; }
        ((MyNetworkManager)NetworkManager.singleton).Players.Remove(this);
    }

    public void Start()
    {

        // Raised for every player instance, owned or not; the setup below is for the local player
        // only.
        ClientOnInfoUpdated?.Invoke();
        if (!isOwned) { return; }
      

        // Outside gameScene the setup is deferred to the scene-loaded event; inside it runs at
        // once.
        if (SceneManager.GetActiveScene().name != "gameScene")
        {
            me = this;
            MyNetworkManager.ClientOnSceneLoaded += this.OnSceneLoaded;
        }
        else
        {
            me = this;
            OnSceneLoaded();
        }
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added has no effect, so this is fine for instances
        // that skipped the subscription.
        MyNetworkManager.ClientOnSceneLoaded -= this.OnSceneLoaded;
    }

    private void Update()
    {
        if (SceneManager.GetActiveScene().name != "gameScene") { return; }
        // UI refresh and input run only for the locally owned player inside the game scene.
        if (!isOwned) { return; }
        if (CanvasSpell.canvasSpell != null)
        {
            CanvasSpell.canvasSpell.money.text = money.ToString();
            CanvasSpell.canvasSpell.timeUnit.text = timeUnit.ToString();
        }

        DetectInput();
    }

    [Command]
    public void LinkCivilization()
    {
        // Server side: the first civilization whose playerName equals loginName gets the caller's
        // authority so its commands can be sent from that client; with no match, civilization
        // stays unset.
        foreach (Civilization civ in Civilization.civilizations) { 
            if (civ.playerName == loginName) {
                civ.GetComponent<NetworkIdentity>().AssignClientAuthority(connectionToClient);
                civilization = civ;
                return; 
            }
        }
    }

    private void OnSceneLoaded()
    {

        if (SceneManager.GetActiveScene().name != "gameScene" || !isOwned) { return; }
        // The server already has the map, so only pure clients build it.
        if (!netIdentity.isServer)
        {
            StartCoroutine(ChargeMap());
        }

        
        roomBattleManager = RoomBattleManager.roomBattleManager;
        mainCamera = Camera.main;
        // Sent as a command; the civilization SyncVar is filled in later when the server replies.
        LinkCivilization();


    }

    IEnumerator ChargeMap()
    {
        // Waits frame by frame until the MapBuilder singleton exists in the new scene.
        while(MapBuilder.mapbuilder == null) { yield return null; }
        MapBuilder.mapbuilder.BuildMap();
    }



        /// <summary>
        /// Z/Q/S/D pan along the camera's flattened forward and right axes. P pitches the camera.
        /// A/E orbit it around the ground point it looks at. B/N/C trigger actions, and the mouse
        /// selects and orders units.
        /// </summary>
        private void DetectInput()
    {
       

        if (Input.GetKey(KeyCode.Z))
        {
            // rad = 3π/2 − yaw. At yaw 0 the vector (-cos, 0, -sin) is (0, 0, 1), the camera's
            // forward; at yaw 90° it is (1, 0, 0), again forward.
            float rad = 3 * Mathf.PI / 2 - ConvertToRadian(mainCamera.gameObject.transform.rotation.eulerAngles.y);
            mainCamera.gameObject.transform.position += moveSpeedCamera * Time.deltaTime * new Vector3(-Mathf.Cos(rad), 0, -Mathf.Sin(rad));
        }
        if (Input.GetKey(KeyCode.S))
        {
            float rad = 3 * Mathf.PI / 2 - ConvertToRadian(mainCamera.gameObject.transform.rotation.eulerAngles.y);
            mainCamera.gameObject.transform.position += moveSpeedCamera * Time.deltaTime * new Vector3(Mathf.Cos(rad), 0.0f, Mathf.Sin(rad));
        }
        if (Input.GetKey(KeyCode.Q))
        {
            float rad = 3 * Mathf.PI / 2 - ConvertToRadian(mainCamera.gameObject.transform.rotation.eulerAngles.y);
            mainCamera.gameObject.transform.position += moveSpeedCamera * Time.deltaTime * new Vector3(Mathf.Sin(rad), 0.0f, -Mathf.Cos(rad));
        }
        if (Input.GetKey(KeyCode.D))
        {
            float rad = 3 * Mathf.PI / 2 - ConvertToRadian(mainCamera.gameObject.transform.rotation.eulerAngles.y);
            mainCamera.gameObject.transform.position += moveSpeedCamera * Time.deltaTime * new Vector3(-Mathf.Sin(rad), 0.0f, Mathf.Cos(rad));
        }
        if (Input.GetKey(KeyCode.P))
        {
            Vector3 currentRotationEuler = mainCamera.gameObject.transform.rotation.eulerAngles;
            // Pitch speed is moveSpeedCamera × 12.5 degrees per second, 187.5 with the default 15.
            float newRotationAngle = currentRotationEuler.x +
                moveSpeedCamera * 5.0f * 2.5f * Time.deltaTime;
            currentRotationEuler.x = newRotationAngle;
            mainCamera.gameObject.transform.rotation = Quaternion.Euler(currentRotationEuler);
        }
        if (Input.GetKey(KeyCode.A))
        {
            Vector3 currentCameraPosition = mainCamera.gameObject.transform.position;
            Vector3 currentCameraRotation = mainCamera.gameObject.transform.rotation.eulerAngles;
            float newRotationAngle = currentCameraRotation.y + moveSpeedCamera * 2.5f * Time.deltaTime;
            // The position is shifted before the rotation is applied, since
            // CalculateNewCameraPosition needs both the old and new yaw.
            mainCamera.gameObject.transform.position += CalculateNewCameraPosition(currentCameraPosition, currentCameraRotation, newRotationAngle);
            currentCameraRotation.y = newRotationAngle;
            mainCamera.gameObject.transform.rotation = Quaternion.Euler(currentCameraRotation);
        }
        if (Input.GetKey(KeyCode.E))
        {
            Vector3 currentCameraPosition = mainCamera.gameObject.transform.position;
            Vector3 currentCameraRotation = mainCamera.gameObject.transform.rotation.eulerAngles;
            float newRotationAngle = currentCameraRotation.y - moveSpeedCamera * 2.5f * Time.deltaTime;
            mainCamera.gameObject.transform.position += CalculateNewCameraPosition(currentCameraPosition, currentCameraRotation, newRotationAngle);
            currentCameraRotation.y = newRotationAngle;
            mainCamera.gameObject.transform.rotation = Quaternion.Euler(currentCameraRotation);
        }
        if (Input.GetKeyDown(KeyCode.B)) //b comme Build
        {
            PlayerControllerSpawnUnit();
        }
        if (Input.GetKeyDown(KeyCode.N)) //n comme next
        {
            PlayerControllerEndTurn();
        }
        if (Input.GetKeyDown(KeyCode.C)) //c comme construction
        {
            PlayerControllerConstruction();
        }

        if (Input.GetMouseButtonDown(0))
        {

            // Returning here also skips the right-button checks for this frame when the pointer is
            // over UI.
            if (EventSystem.current.IsPointerOverGameObject()) { return; }
            Vector3 mousePosition = Input.mousePosition;
            HandleLeftClick(mousePosition);
        }

        if (Input.GetMouseButton(1))
        {
            if (EventSystem.current.IsPointerOverGameObject()) { return; }
            Vector3 mousePosition = Input.mousePosition;
            HandleRightClickHeld(mousePosition);

        }

        if (Input.GetMouseButtonUp(1))
        {
            if (EventSystem.current.IsPointerOverGameObject()) { return; }
            Vector3 mousePosition = Input.mousePosition;
            HandleRightClickReleased(mousePosition);
        }
    }

    /// <summary>
    /// Gives the horizontal offset that keeps the camera's ground focus point fixed while yaw
    /// changes. The ground is taken as height 0. Distance = height × tan(90° − pitch); at height 10
    /// and pitch 45° this is 10. (cos rad, sin rad) is the unit vector from the focus point back to
    /// the camera, so the difference between the new and old vectors, scaled by that distance, is
    /// the required shift.
    /// </summary>
    private Vector3 CalculateNewCameraPosition(Vector3 currentCameraPosition, Vector3 currentCameraRotation, float newRotationAngle)
    {
        float lengthToCenterHexagon = currentCameraPosition.y * Mathf.Tan(Mathf.PI / 2 - ConvertToRadian(currentCameraRotation.x));

        float rad1 = 3 * Mathf.PI / 2 - ConvertToRadian(newRotationAngle);
        float rad2 = 3 * Mathf.PI / 2 - ConvertToRadian(currentCameraRotation.y);
        float xProduct = Mathf.Cos(rad1) - Mathf.Cos(rad2);
        float zProduct = Mathf.Sin(rad1) - Mathf.Sin(rad2);
        return new Vector3(xProduct, 0, zProduct) * lengthToCenterHexagon;
    }

    private float ConvertToRadian(float angle)
    {
        return Mathf.PI / 180.0f * angle;
    }

    private void HandleLeftClick(Vector3 mousePosition)
    {
        // A click that hits nothing keeps the current selection; otherwise the old object is
        // deselected before the new one is selected.
        if (FindTarget(mousePosition, out GameObject newSelectedObject))
        {
            SetSelected(selectedObject, false);
            selectedObject = newSelectedObject;
            SetSelected(selectedObject, true);
        }
    }

    private void HandleRightClickHeld(Vector3 mousePosition)
    {
        if (selectedObject == null) { return; }
        Unit unit = selectedObject.GetComponent<Unit>();
        if (unit == null) { return; }

        if (FindTarget(mousePosition, out GameObject result))
        {
            Hex targetHex = result.GetComponent<Hex>();
            if (targetHex == null) { return; }

            // Shows the path preview every frame while the button is held; the release below then
            // calls Move.
            unit.rangeSystem.ShowPath(targetHex.hexCoords);
        }
    }

    private void HandleRightClickReleased(Vector3 mousePosition)
    {
        if (selectedObject == null) { return; }
        Unit unit = selectedObject.GetComponent<Unit>();
        if (unit == null) { return; }

        unit.Move();
    }

    /// <summary>
    /// The parameter shadows the field of the same name, so this acts only on the object passed in.
    /// </summary>
    private void SetSelected(GameObject selectedObject, bool isSelected)
    {
        if (selectedObject == null) { return; }
        ICanBeSelected selectable = selectedObject.GetComponent<ICanBeSelected>();
        if (selectable != null)
        {
            selectable.IsSelected = isSelected;
        }
    }

    private bool FindTarget(Vector3 mousePosition, out GameObject result)
    {
        Ray ray = mainCamera.ScreenPointToRay(mousePosition);
        // Rays are limited to 200 units and to selectionMask layers.
        if (Physics.Raycast(ray, out RaycastHit hit, 200f, selectionMask))
        {
            result = hit.collider.gameObject;
            return true;
        }

        result = null;
        return false;
    }

    public void CanvasChangeSpell()
    {
        // Each call adds another listener, so calling this twice makes one click run the action
        // twice.
        CanvasSpell.canvasSpell.button1.onClick.AddListener(() => PlayerControllerSpawnUnit());
        CanvasSpell.canvasSpell.button2.onClick.AddListener(() => PlayerControllerConstruction());
        JobUI.jobUI.ChangeJobCanvas();
    }

    private void PlayerControllerSpawnUnit()
    {
        if (selectedObject == null) { return; }
        Hex hex = selectedObject.GetComponent<Hex>();
        if (hex != null)
        {
           // Needs a selected hex and a linked civilization; the spawn request goes through the
           // civilization.
           civilization.CommandSpawnUnit(hex.hexCoords, roomBattleManager);
        }
    }

    public void PlayerControllerEndTurn()
    {
        civilization.CmdEndTurn();
        
    }

    public void PlayerControllerConstruction()
    {
        if (selectedObject == null) { return; }
        Settler settler = selectedObject.GetComponent<Settler>();
        // Only a settler this client owns can act; it runs the first entry of its authorized
        // actions.
        if (settler != null && settler.isOwned)
        {
            settler.unitAuthorizedActions[0].ExecuteAction();
        }
    }
}
