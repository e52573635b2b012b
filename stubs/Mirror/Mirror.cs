// Stand-in for Mirror networking (not served by a package registry), host mode only: the server and its one
// local client run in one process, so a Command or a TargetRpc runs at once where it is called.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { public bool requiresAuthority = true; }
    [AttributeUsage(AttributeTargets.Method)] public class TargetRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ServerAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { public string hook; }

    public class NetworkConnection
    {
        public NetworkIdentity identity;
    }

    public class NetworkConnectionToClient : NetworkConnection { }

    public class NetworkIdentity : MonoBehaviour
    {
        public NetworkConnectionToClient connectionToClient { get; internal set; }
        public bool isServer => NetworkServer.active;
        public bool isClient => NetworkClient.active;
        public bool isOwned => connectionToClient != null;
        public void AssignClientAuthority(NetworkConnectionToClient conn) => connectionToClient = conn;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkIdentity netIdentity => GetComponent<NetworkIdentity>();
        public bool isServer => netIdentity.isServer;
        public bool isClient => netIdentity.isClient;
        public bool isClientOnly => isClient && !isServer;
        public bool isOwned => netIdentity.isOwned;
        public NetworkConnectionToClient connectionToClient => netIdentity.connectionToClient;
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
    }

    public static class NetworkClient
    {
        public static bool active;
    }

    public static class NetworkServer
    {
        public static bool active;

        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
        {
            obj.GetComponent<NetworkIdentity>().connectionToClient = ownerConnection as NetworkConnectionToClient;
            StartClient(obj);
        }

        public static bool AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            conn.identity = player.GetComponent<NetworkIdentity>();
            conn.identity.connectionToClient = conn;
            StartClient(player);
            return true;
        }

        static void StartClient(GameObject obj)
        {
            foreach (NetworkBehaviour behaviour in obj.GetComponents<NetworkBehaviour>()) { behaviour.OnStartClient(); }
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public GameObject playerPrefab;

        public virtual void Awake()
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public void StartHost()
        {
            NetworkServer.active = NetworkClient.active = true;
            // Mirror adds the host's player only after its local client connects and asks for one;
            // this stub calls OnServerAddPlayer at once, inside StartHost.
            OnServerAddPlayer(new NetworkConnectionToClient());
        }

        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn) => NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab));

        public virtual void ServerChangeScene(string newSceneName)
        {
            // Mirror loads the new scene asynchronously and calls OnServerSceneChanged once
            // loading ends; this stub loads it synchronously and calls both hooks straight away.
            SceneManager.LoadScene(newSceneName);
            OnServerSceneChanged(newSceneName);
            OnClientSceneChanged();
        }

        public virtual void OnServerSceneChanged(string sceneName) { }
        public virtual void OnClientSceneChanged() { }
    }
}
