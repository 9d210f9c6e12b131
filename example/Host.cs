/*
 * The host's commands over the running game: the plain-text screen (every active text, button and
 * touch handler with a path that names it), clicks, drags, waiting, the back key and focus.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BitcoinDealer.Example
{
    public static class Host
    {
        public static IEnumerable<string> Execute(string line)
        {
            var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return new string[0];
            try
            {
                switch (parts[0])
                {
                    case "show":
                        return Show();
                    case "click" when parts.Length == 2:
                        return Click(parts[1]);
                    case "drag" when parts.Length == 3:
                        return Drag(parts[1], float.Parse(parts[2], CultureInfo.InvariantCulture));
                    case "wait" when parts.Length == 2:
                        Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
                        return new string[0];
                    case "back":
                        StandIn.PressKey(KeyCode.Escape);
                        Frames();
                        return new string[0];
                    case "focus" when parts.Length == 2 && (parts[1] == "on" || parts[1] == "off"):
                        StandIn.SetFocus(parts[1] == "on");
                        return new string[0];
                    case "quit":
                        Application.Quit();
                        return new string[0];
                }
            }
            catch (FormatException)
            {
            }
            return new[] { "error: unknown command: " + line.Trim() };
        }

        /// <summary>Runs the frame of an action and the next, in which a scene it loaded starts.</summary>
        private static void Frames()
        {
            StandIn.Step(1f / 30f);
            StandIn.Step(1f / 30f);
        }

        /// <summary>Runs frames in real time for the given number of seconds.</summary>
        public static void Wait(float seconds)
        {
            double end = Program.Clock.Elapsed.TotalSeconds + seconds;
            while (Program.Clock.Elapsed.TotalSeconds < end && !StandIn.QuitRequested)
            {
                Program.RunRealTime();
                Thread.Sleep(5);
            }
        }

        private static IEnumerable<(string Path, GameObject Object)> Walk()
        {
            var roots = StandIn.RootObjects.ToList();
            foreach (var root in roots)
                foreach (var item in Walk(root, Name(root, roots.Select(r => r))))
                    yield return item;
        }

        private static string Name(GameObject go, IEnumerable<GameObject> siblings)
        {
            var same = siblings.Where(s => s.name == go.name).ToList();
            string name = go.name.Replace(' ', '_').Replace('/', '_');
            return same.Count > 1 ? name + "[" + same.IndexOf(go) + "]" : name;
        }

        private static IEnumerable<(string, GameObject)> Walk(GameObject go, string path)
        {
            if (!go.activeInHierarchy)
                yield break;
            yield return (path, go);
            var children = Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject).ToList();
            foreach (var child in children)
                foreach (var item in Walk(child, path + "/" + Name(child, children)))
                    yield return item;
        }

        /// <summary>The plain-text screen: each active object that shows a text or takes a touch.</summary>
        public static List<string> Show()
        {
            var lines = new List<string>();
            foreach (var (path, go) in Walk())
            {
                var marks = new List<string>();
                if (go.TryGetComponent(out Button button) && button.enabled)
                    marks.Add(button.interactable ? "[button]" : "[button, disabled]");
                if (go.TryGetComponent(out IPointerClickHandler _))
                    marks.Add("[tap]");
                if (go.TryGetComponent(out IDragHandler _))
                    marks.Add("[drag]");
                if (go.TryGetComponent(out Text text) && text.enabled && text.text.Length > 0)
                    marks.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
                if (go.TryGetComponent(out TMPro.TextMeshPro mesh) && mesh.text.Length > 0)
                    marks.Add("\"" + mesh.text + "\"");
                if (marks.Count > 0)
                    lines.Add(path + " " + string.Join(" ", marks));
            }
            return lines;
        }

        public static GameObject Find(string path)
        {
            return Walk().Where(i => i.Path == path).Select(i => i.Object).FirstOrDefault();
        }

        public static IEnumerable<string> Click(string path)
        {
            var go = Find(path);
            if (go == null)
                return new[] { "error: no active object at " + path };
            if (go.TryGetComponent(out Button button) && button.interactable)
                button.onClick.Invoke();
            else if (go.TryGetComponent(out IPointerClickHandler tap))
                tap.OnPointerClick(new PointerEventData());
            else
                return new[] { "error: nothing to click at " + path };
            Frames();
            return new string[0];
        }

        public static IEnumerable<string> Drag(string path, float dx)
        {
            var go = Find(path);
            if (go == null || !go.TryGetComponent(out IDragHandler drag))
                return new[] { "error: nothing to drag at " + path };
            var data = new PointerEventData { delta = new Vector2(dx, 0), position = new Vector2(dx, 0) };
            go.GetComponent<IPointerDownHandler>()?.OnPointerDown(new PointerEventData());
            go.GetComponent<IBeginDragHandler>()?.OnBeginDrag(new PointerEventData());
            drag.OnDrag(data);
            go.GetComponent<IEndDragHandler>()?.OnEndDrag(data);
            go.GetComponent<IPointerUpHandler>()?.OnPointerUp(data);
            Frames();
            return new string[0];
        }
    }
}
