/*
 * Stand-in for UnityEngine.Events, UnityEngine.UI (Button, Text, Image, LayoutRebuilder),
 * UnityEngine.EventSystems (pointer handlers), UnityEngine.SceneManagement and UnityEngine.Networking
 * (UnityWebRequest.Get as a real HTTP GET; WEB_REQUEST_HOSTS=host=http://127.0.0.1:port,... sends a
 * host's requests to a local address). Called members only; there is no renderer or layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }

        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToList())
            {
                try
                {
                    listener();
                }
                catch (Exception e)
                {
                    StandIn.Report(e);
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public int pointerId;
        public Vector2 position;
        public Vector2 delta;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_FontSize = 14;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        public float alphaHitTestMinimumThreshold { get; set; }

        public void SetNativeSize()
        {
            // The size is the sprite's bounds times a fixed 100, with no canvas or pixels-per-unit
            // scaling. This matches Unity only when both the sprite's pixels per unit and the
            // canvas reference pixels per unit are 100.
            if (m_Sprite != null)
                ((RectTransform) transform).sizeDelta = new Vector2(m_Sprite.bounds.size.x * 100, m_Sprite.bounds.size.y * 100);
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing in this stub; Unity queues the layout of the given rect for recalculation.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string _name;

        internal Scene(string name) { _name = name; }

        public string name => _name;

        public bool IsValid() { return _name != null; }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static void LoadScene(string sceneName) { StandIn.RequestScene(sceneName); }

        internal static void RaiseLoaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }

        internal static void RaiseUnloaded(Scene scene) { sceneUnloaded?.Invoke(scene); }

        internal static void ClearHandlers()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task Task;

        public override bool isDone => Task.IsCompleted;
    }

    public class UnityWebRequest
    {
        /// <summary>
        /// Every request gets a 10-second timeout here, while Unity's UnityWebRequest has no
        /// timeout by default.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; private set; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public bool isNetworkError { get; private set; }

        public bool isHttpError { get; private set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        /// <summary>The address a request really goes to, after the WEB_REQUEST_HOSTS setting.</summary>
        private static string Redirect(string uri)
        {
            string hosts = Environment.GetEnvironmentVariable("WEB_REQUEST_HOSTS");
            if (string.IsNullOrEmpty(hosts))
                return uri;
            var u = new Uri(uri);
            foreach (var entry in hosts.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = entry.Split('=', 2);
                if (parts.Length == 2 && parts[0].Trim() == u.Host)
                    return parts[1].Trim().TrimEnd('/') + u.PathAndQuery;
            }
            return uri;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            return new UnityWebRequestAsyncOperation { Task = Send() };
        }

        private async Task Send()
        {
            try
            {
                var response = await Client.GetAsync(Redirect(url)).ConfigureAwait(false);
                downloadHandler.text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                isHttpError = !response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                isNetworkError = true;
            }
        }
    }
}
