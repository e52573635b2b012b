// The host's part (Unity can't run here): builds the scenes Lobby and gameScene in code as their scene files would
// hold them, starts the host in Lobby, runs the engine's frames from input lines and prints the log and the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Runs a scripted session against the game. The first argument is the login, defaulting to
// "player1". Each stdin line is split on spaces and dispatched on its first word. A line can
// simulate keys or mouse buttons for one or more frames, call a Button or a pointer handler
// directly, or print the active hierarchy. Every line, failed or not, ends with Settle, so web
// requests started by a command finish before the next line is read. The scene builders share the
// built list: Make records each object inactive, and Wake activates them all once their fields are
// set.
string login = args.Length > 0 ? args[0] : "player1";
// Only the arguments after the first are checked, so "player2 nodb" logs in as player2 with usedb
// false, while "nodb" alone becomes the login and leaves usedb true.
MyNetworkManager.usedb = !args.Skip(1).Contains("nodb");
// Pairs each object made by Make with the active state it should end in; Wake applies the states
// and empties the list, so each scene build starts from an empty list.
List<(GameObject, bool)> built = new List<(GameObject, bool)>();

SceneManager.scenes["Lobby"] = BuildLobby;
SceneManager.scenes["gameScene"] = BuildGameScene;
SceneManager.LoadScene("Lobby");
// StartHost goes through NetworkManager.singleton, so the MyNetworkManager built and woken by
// BuildLobby must already exist.
NetworkManager.singleton.StartHost();
Settle();

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Blank lines and lines whose first word starts with '#' are skipped, so a script can hold
    // comments.
    if (w.Length == 0 || w[0].StartsWith('#')) { continue; }
    // Any exception from a command, such as a missing word, an unknown key name or a bad number,
    // is printed, and the loop goes on with the next line.
    try
    {
        switch (w[0])
        {
            case "key":
                // key NAME gives one frame with the key both held and newly down.
                Frame(() => { Input.held.Add(Key(w[1])); Input.down.Add(Key(w[1])); });
                break;
            case "hold":
                // hold NAME N gives N frames with the key held and marks it down only in the first
                // frame. For example, "hold w 3" gives down+held, held, held, and "hold w 0" runs
                // no frame.
                for (int i = 0; i < int.Parse(w[2]); i++)
                {
                    bool first = i == 0;
                    Frame(() => { Input.held.Add(Key(w[1])); if (first) { Input.down.Add(Key(w[1])); } });
                }
                break;
            case "click":
                // click X Y moves the pointer to (X, Y) and holds the left button down for one
                // frame. The numbers are parsed with the invariant culture, so "12.5" works in any
                // locale.
                Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
                Frame(() => Input.mouseHeld[0] = Input.mouseDown[0] = true);
                break;
            case "rclick":
                // rclick presses the right button in one frame and sets its mouse-up in a second
                // frame.
                Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
                Frame(() => Input.mouseHeld[1] = Input.mouseDown[1] = true);
                Frame(() => Input.mouseUp[1] = true);
                break;
            case "button":
                // button NAME [N] takes the Nth (1-based) active object with that name that has a
                // Button, and calls onClick with no pointer event. "button Mine 2" takes index 1;
                // an index out of range yields null and prints a message instead of throwing.
                Button button = Engine.Active().Where(g => g.name == w[1]).Select(g => g.GetComponent<Button>())
                    .Where(b => b != null).ElementAtOrDefault(w.Length > 2 ? int.Parse(w[2]) - 1 : 0);
                if (button == null) { Console.WriteLine("no active button " + line.Substring(7)); } else { button.onClick.Invoke(); }
                break;
            case "enter":
                // enter, exit and press call the matching pointer handler on every component of
                // the first active object with that name; Find throws when no such object is
                // active.
                foreach (IPointerEnterHandler h in Find(w[1]).GetComponents<IPointerEnterHandler>()) { h.OnPointerEnter(new PointerEventData(EventSystem.current)); }
                break;
            case "exit":
                foreach (IPointerExitHandler h in Find(w[1]).GetComponents<IPointerExitHandler>()) { h.OnPointerExit(new PointerEventData(EventSystem.current)); }
                break;
            case "press":
                foreach (IPointerClickHandler h in Find(w[1]).GetComponents<IPointerClickHandler>()) { h.OnPointerClick(new PointerEventData(EventSystem.current)); }
                break;
            case "show":
                Console.WriteLine("== " + SceneManager.GetActiveScene().name);
                // show [NAME] prints the active scene's name, then the hierarchy under the named
                // object, or under every root when no name is given.
                foreach (GameObject root in w.Length > 1 ? new List<GameObject> { Find(w[1]) } : Engine.Roots) { Show(root, 0); }
                break;
            default:
                Console.WriteLine("unknown line: " + line);
                break;
        }
    }
    catch (Exception e) { Console.WriteLine(e); }
    Settle();
}

// one frame with the input that set gives it
static void Frame(Action set)
{
    // Input is cleared before the setter so nothing carries over from the previous command, and
    // after the frame so the idle frames that Settle runs next see no input.
    Input.Clear();
    set();
    Engine.RunFrame();
    Input.Clear();
}

// frames until no web request has been pending for 10 frames, 10 s at most
static void Settle()
{
    DateTime end = DateTime.Now.AddSeconds(10);
    // The idle count resets on any frame with a pending request. Requests pending in frames 1 to 4
    // make the loop run 14 frames. The deadline is only checked between frames.
    for (int idle = 0; idle < 10 && DateTime.Now < end;)
    {
        Engine.RunFrame();
        if (UnityWebRequest.pending > 0) { idle = 0; Thread.Sleep(1); } else { idle++; }
    }
}

// Parsing ignores case, so "key space" and "key Space" give the same key; an unknown name throws,
// and the error is printed.
static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);
static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
// Throws instead of returning null, so enter, exit, press and show fail with the missing name in
// the message.
static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no active object " + name);

static void Show(GameObject g, int depth)
{
    // Testing activeSelf hides an inactive object's whole subtree, templates included. Each level
    // is indented two more spaces, and rotation, text, image and materials are added only when
    // present.
    if (!g.activeSelf) { return; }
    string s = new string(' ', 2 * depth) + g.name + " " + g.transform.position;
    if (g.transform.rotation.eulerAngles != Vector3.zero) { s += " angles " + g.transform.rotation.eulerAngles; }
    TMP_Text text = g.GetComponent<TMP_Text>();
    if (text != null) { s += " text=\"" + text.text + "\""; }
    Image image = g.GetComponent<Image>();
    if (image != null) { s += " color=" + image.color + " sprite=" + (image.sprite?.name ?? "none"); }
    Renderer renderer = g.GetComponent<Renderer>();
    if (renderer != null) { s += " material=" + string.Join(", ", renderer.sharedMaterials.Select(m => m.ToString())); }
    Console.WriteLine(s);
    for (int i = 0; i < g.transform.childCount; i++) { Show(g.transform.GetChild(i).gameObject, depth + 1); }
}

// scene objects are built inactive and woken together once their fields are set, as a scene file loads
GameObject Make(string name, Transform parent = null, bool active = true)
{
    GameObject g = new GameObject(name);
    // Deactivating the object before any component is added keeps its components from starting
    // before the builder fills their fields. Objects made with active false stay inactive after
    // Wake, like the Player, Hex and list row templates.
    g.SetActive(false);
    g.transform.SetParent(parent);
    built.Add((g, active));
    return g;
}

void Wake()
{
    // Children are made after their parents, so walking backwards sets each child's state before
    // its parent's.
    for (int i = built.Count - 1; i >= 0; i--) { built[i].Item1.SetActive(built[i].Item2); }
    built.Clear();
}

// Assigns a field by name whether or not it is public. A misspelled name makes GetField return
// null, and the call then throws.
static void Set(object target, string field, object value) =>
    target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

Button MakeButton(string name, Transform parent, UnityEngine.Events.UnityAction onClick = null)
{
    GameObject g = Make(name, parent);
    g.AddComponent<Image>();
    Button b = g.AddComponent<Button>();
    if (onClick != null) { b.onClick.AddListener(onClick); }
    return b;
}

TMP_Text Text(string name, Transform parent) => Make(name, parent).AddComponent<TMP_Text>();
Image MakeImage(string name, Transform parent) => Make(name, parent).AddComponent<Image>();

GameObject Rendered(string name, string material, bool active = true)
{
    GameObject g = Make(name, null, active);
    g.AddComponent<Renderer>().sharedMaterials = new[] { new Material { name = material } };
    return g;
}

void BuildLobby()
{
    // The player template stays inactive and becomes the manager's playerPrefab, which Mirror
    // clones for each connection that adds a player.
    GameObject player = Make("Player", null, false);
    player.AddComponent<NetworkIdentity>();
    PlayerController controller = player.AddComponent<PlayerController>();
    controller.playerData = player.AddComponent<PlayerData>();
    controller.selectionMask = 1;
    MyNetworkManager manager = Make("NetworkManager").AddComponent<MyNetworkManager>();
    manager.playerPrefab = player;
    // OnServerAddPlayer copies this login to every player it adds.
    manager.login = login;
    MakeButton("Start", Make("LobbyCanvas").transform, () => PlayerController.me.CmdStartGame());
    Wake();
}

void BuildGameScene()
{
    GameObject camera = Make("MainCamera");
    camera.AddComponent<Camera>();
    camera.transform.position = new Vector3(4, 12, -6);
    camera.transform.rotation = Quaternion.Euler(new Vector3(60, 0, 0));
    Make("EventSystem").AddComponent<EventSystem>();
    DataConnector data = Make("DataConnector").AddComponent<DataConnector>();
    data.mySQLserver = "localhost";
    data.username = data.password = data.dbname = "game";
    data.http = "http";
    // ReadAPI joins http, "://", api, "/unityPHP/" and the file name, so every request goes to
    // port 8088 on the local machine.
    data.api = "localhost:8088";
    Networked("JobManager").AddComponent<JobManager>();
    Networked("LoadingGame").AddComponent<LoadingGame>();

    // map: prefabs, map data, builder, grid
    Material glow = new Material { name = "Glow" };
    GameObject border = Rendered("Border", "Border", false);
    border.AddComponent<Border>();
    GameObject hex = Rendered("Hex", "Hex", false);
    hex.AddComponent<Collider>();
    hex.AddComponent<GlowHighlight>().glowMaterial = glow;
    hex.AddComponent<Hex>().baseBorder = border;
    GameObject settler = Rendered("Settler", "Settler", false);
    settler.AddComponent<NetworkIdentity>();
    settler.AddComponent<Collider>();
    settler.AddComponent<GlowHighlight>().glowMaterial = glow;
    settler.AddComponent<Settler>();
    MapDataScriptableObject map = new MapDataScriptableObject { mapName = "Plain", width = 5, height = 4 };
    // A 5 by 4 map gives 20 tiles, listed row by row with z as the outer loop; tiles (2,1) and
    // (3,3) are obstacles. Each Vector2Int holds (x, z), which MapBuilder turns into (x, 0, z).
    for (int z = 0; z < map.height; z++)
    {
        for (int x = 0; x < map.width; x++)
        {
            bool obstacle = (x == 2 && z == 1) || (x == 3 && z == 3);
            map.tiles.Add(new TileData { coords = new Vector2Int(x, z), type = obstacle ? HexType.Obstacle : HexType.Default });
        }
    }
    MapBuilder builder = Make("MapBuilder").AddComponent<MapBuilder>();
    builder.mapData = map;
    builder.hexPrefab = hex;
    Make("HexGrid").AddComponent<HexGrid>();
    Networked("RoomBattleManager").AddComponent<RoomBattleManager>().unitPrefab = settler;

    // HUD and job screens
    GameObject canvas = Make("Canvas");
    CanvasSpell spell = canvas.AddComponent<CanvasSpell>();
    JobUI jobUI = canvas.AddComponent<JobUI>();
    GameObject hud = spell.InGameHud = Make("InGameHud", canvas.transform);
    spell.button1 = MakeButton("button1", hud.transform);
    spell.button2 = MakeButton("button2", hud.transform);
    spell.button12 = MakeButton("button12", hud.transform);
    spell.money = Text("money", hud.transform);
    spell.timeUnit = Text("timeUnit", hud.transform);

    GameObject listItem = Make("JobListItem", null, false);
    JobListScrollItem item = listItem.AddComponent<JobListScrollItem>();
    Set(item, "jobName", Text("JobName", listItem.transform));
    item.jobLVL = Text("JobLVL", listItem.transform);
    item.ressourceImage = MakeImage("JobColor", listItem.transform);
    item.JobAction = MakeButton("JobAction", listItem.transform);
    GameObject ressourceItem = Make("RessourceItem", null, false);
    JobActionRessourceScrollItem ressource = ressourceItem.AddComponent<JobActionRessourceScrollItem>();
    ressource.ressourceName = Text("RessourceName", ressourceItem.transform);
    ressource.ressourceNb = Text("Quantity", ressourceItem.transform);
    ressource.ressourceImage = MakeImage("RessourceColor", ressourceItem.transform);
    ressource.mineButton = MakeButton("Mine", ressourceItem.transform);
    ressource.sellButton = MakeButton("Sell", ressourceItem.transform);

    // The same JobList object is shared by CanvasSpell and JobUI, and the same MineUI by
    // CanvasSpell.mineUI and JobUI.JobAction; both start hidden.
    GameObject jobList = spell.JobList = jobUI.JobList = Make("JobList", canvas.transform, false);
    JobListScrollView listView = jobUI.jobListScrollView = Make("JobListScrollView", jobList.transform).AddComponent<JobListScrollView>();
    Set(listView, "scrollViewContent2", Make("Content", listView.transform).transform);
    Set(listView, "prefabJobList", listItem);

    GameObject mineUI = spell.mineUI = jobUI.JobAction = Make("MineUI", canvas.transform, false);
    jobUI.title = Text("Title", mineUI.transform);
    GameObject tabs = Make("Tabs", mineUI.transform);
    TabGroup group = tabs.AddComponent<TabGroup>();
    group.tabIdle = new Sprite { name = "tabIdle" };
    group.tabHover = new Sprite { name = "tabHover" };
    group.tabActive = new Sprite { name = "tabActive" };
    group.objectToSwap = new List<GameObject>();
    // Tabs are added in the order Ressource, then Equipment, so objectToSwap[0] and
    // objectToSwap[1] below are the resource view and the equipment view.
    foreach (string tab in new[] { "Ressource", "Equipment" })
    {
        Image tabImage = MakeImage("Tab" + tab, tabs.transform);
        tabImage.sprite = group.tabIdle;
        tabImage.gameObject.AddComponent<TabGroupButton>().tabGroup = group;
        JobActionScrollView view = Make(tab + "View", mineUI.transform).AddComponent<JobActionScrollView>();
        view.content = Make("Content", view.transform).transform;
        view.prefabJobActionRessource = ressourceItem;
        group.objectToSwap.Add(view.gameObject);
    }
    jobUI.jobRecoltScrollView = group.objectToSwap[0].GetComponent<JobActionScrollView>();
    jobUI.jobEquipmentScrollView = group.objectToSwap[1].GetComponent<JobActionScrollView>();
    // Leave runs JobUI.LeaveJobUI and shows the HUD again.
    Button leave = MakeButton("Leave", canvas.transform, jobUI.LeaveJobUI);
    leave.onClick.AddListener(() => hud.SetActive(true));
    Wake();
}

GameObject Networked(string name)
{
    GameObject g = Make(name);
    g.AddComponent<NetworkIdentity>();
    return g;
}
