// Stand-in for UnityEngine's UI, events, event system, scene manager and web requests (Unity can't run here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() { foreach (UnityAction call in calls.ToList()) { call(); } }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        public Image image => GetComponent<Image>();
        /// <summary>
        /// Unity's Button invokes onClick only for the left button and only while it is active and
        /// interactable; this stub invokes it on every click and ignores eventData.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }
        void OnEnable() { current = this; }
        /// <summary>UI input comes through the host's UI commands, never through the world's pointer.</summary>
        public bool IsPointerOverGameObject() => false;
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>What each scene file holds: the host registers a builder under the scene's name.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Scene active;
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            // Unity finishes a LoadScene in the next frame; this stub destroys the old roots and
            // builds the new scene inside the call, and a name with no registered builder throws.
            foreach (GameObject root in Engine.Roots.Where(g => !g.kept)) { Object.Destroy(root); }
            active = new Scene { name = sceneName };
            scenes[sceneName]();
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }
        static readonly HttpClient client = new HttpClient();
        static readonly List<Task> running = new List<Task>();
        string url;
        WWWForm form;
        public static int pending { get { running.RemoveAll(t => t.IsCompleted); return running.Count; } }
        public Result result { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Post(string uri, WWWForm form) => new UnityWebRequest { url = uri, form = form };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Task task = Send();
            running.Add(task);
            return new UnityWebRequestAsyncOperation { task = task };
        }

        async Task Send()
        {
            try
            {
                HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                if (!response.IsSuccessStatusCode) { error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase; }
            }
            catch (Exception e) { result = Result.ConnectionError; error = e.Message; }
        }

        public void Dispose() { }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone => task.IsCompleted;
    }
}
