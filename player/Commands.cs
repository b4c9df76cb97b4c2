// The player's typed commands: each feeds the stand-in's input or event system, then runs the loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    /// <summary>
    /// Commands act at once through the input state and ExecuteEvents. Those that end in break then
    /// get one Engine.Step. Wait, tree, transform, an unknown name and a reported error do not
    /// step.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// This is the object last sent pointer enter and not yet sent exit. It is null after a
        /// drag, because the pointer has left the object.
        /// </summary>
        private GameObject hovered;

        /// <summary>Lets the scene's start run: a second of frames.</summary>
        public void Settle()
        {
            Engine.Run(1f);
        }

        /// <summary>Runs one command line; false when the run should stop.</summary>
        public bool Run(string line)
        {
            // The line splits into at most two parts, so the argument keeps its inner spaces,
            // which the text of type needs. Blank lines and lines starting with # are neither
            // echoed nor stepped.
            string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                return true;
            }
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            Console.Out.WriteLine("> " + line.Trim());
            try
            {
                switch (parts[0])
                {
                    case "quit":
                        Application.Quit();
                        return false;
                    case "wait":
                        // Seconds are read with a dot whatever the culture, so 0.5 is half a
                        // second. An empty or bad number throws FormatException, which is reported
                        // below.
                        Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                        return true;
                    case "tree":
                        Console.Out.Write(Tree(arg.Length == 0 ? null : FindObject(arg)));
                        return true;
                    case "transform":
                        Transform t = FindObject(arg).transform;
                        Console.Out.WriteLine("position " + t.position + " rotation " + t.eulerAngles + " scale " + t.localScale);
                        return true;
                    case "mouse":
                        string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        // Needs two numbers. With only one, xy[1] throws IndexOutOfRangeException,
                        // which is reported.
                        InputState.SetMousePosition(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                        // The object a click or hover named is no longer under the pointer, even back at the same place.
                        if (EventSystem.current != null && EventSystem.current.currentInputModule is PointerInputModule module)
                        {
                            module.SetPointerEventData(new PointerEventData(EventSystem.current) { position = Input.mousePosition });
                        }
                        break;
                    case "key":
                        // Names are matched ignoring case, so space and Space both give
                        // KeyCode.Space. The key is down for one step and up again for the step at
                        // the end of Run.
                        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
                        InputState.Press(key);
                        Engine.Step();
                        InputState.Release(key);
                        break;
                    case "press":
                        // The button stays down across commands until release is given. No
                        // argument means the left button.
                        InputState.Press(MouseButton(arg));
                        break;
                    case "release":
                        InputState.Release(MouseButton(arg));
                        break;
                    case "scroll":
                        InputState.SetAxisForFrame("Mouse ScrollWheel", float.Parse(arg, CultureInfo.InvariantCulture));
                        break;
                    case "hover":
                        Hover(FindObject(arg));
                        break;
                    case "click":
                        Click(FindObject(arg));
                        break;
                    case "drag":
                        string[] drag = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        Drag(FindObject(drag[0]), new Vector2(float.Parse(drag[1], CultureInfo.InvariantCulture), float.Parse(drag[2], CultureInfo.InvariantCulture)));
                        break;
                    case "type":
                        // The target comes first and the rest is the text. With no text, an empty
                        // string is typed.
                        string[] target = arg.Split(' ', 2);
                        Type(FindObject(target[0]), target.Length > 1 ? target[1] : "");
                        break;
                    default:
                        Console.Out.WriteLine("unknown command: " + parts[0]);
                        return true;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is InvalidOperationException)
            {
                Console.Out.WriteLine("error: " + e.Message);
                return true;
            }
            Engine.Step();
            return true;
        }

        private static KeyCode MouseButton(string arg)
        {
            switch (arg.ToLowerInvariant())
            {
                case "":
                case "0":
                case "left":
                    return KeyCode.Mouse0;
                case "1":
                case "right":
                    return KeyCode.Mouse1;
                case "2":
                case "middle":
                    return KeyCode.Mouse2;
            }
            throw new ArgumentException("no mouse button " + arg);
        }

        /// <summary>
        /// An active object by its hierarchy path, by the end of its path, or by a name no other
        /// active object has.
        /// </summary>
        public static GameObject FindObject(string pathOrName)
        {
            string wanted = pathOrName.Trim('/');
            // An object matches when its whole path equals the argument or ends in /argument.
            // Button matches Canvas/Button but not Canvas/PlayButton. Slashes at either end of the
            // argument are dropped first.
            List<GameObject> found = Engine.Roots()
                .SelectMany(r => r.GetComponentsInChildren<Transform>())
                .Select(t => t.gameObject)
                .Where(g => Path(g) == wanted || Path(g).EndsWith("/" + wanted))
                .ToList();
            if (found.Count == 0)
            {
                throw new ArgumentException("no active object at " + pathOrName);
            }
            // When objects under different parents share a name, give enough of the path to pick
            // one, such as Panel/Button.
            if (found.Count > 1)
            {
                throw new ArgumentException(found.Count + " objects at " + pathOrName + "; give more of the path");
            }
            return found[0];
        }

        /// <summary>The object's path; among siblings of one name, each name carries its index, as in Content/TrapCard2[1].</summary>
        private static string Path(GameObject go)
        {
            string path = null;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                string name = t.gameObject.name;
                // Roots never get an index, even when two of them share a name.
                if (t.parent != null)
                {
                    // The index counts only siblings of the same name: children A, B, A become
                    // A[0], B and A[1].
                    List<Transform> same = t.parent.Cast<Transform>().Where(c => c.gameObject.name == name).ToList();
                    if (same.Count > 1)
                    {
                        name += "[" + same.IndexOf(t) + "]";
                    }
                }
                path = path == null ? name : name + "/" + path;
            }
            return path;
        }

        private static PointerEventData Pointer(GameObject target)
        {
            EventSystem system = EventSystem.current;
            // Each call makes a fresh left-button, single-click event at the current mouse
            // position, naming target as both entered and pressed.
            PointerEventData data = new PointerEventData(system)
            {
                position = Input.mousePosition,
                button = PointerEventData.InputButton.Left,
                pointerEnter = target,
                pointerPress = target,
                eligibleForClick = true,
                clickCount = 1
            };
            // The input module gets the same data. The mouse command later replaces it with data
            // that names no object.
            if (system != null && system.currentInputModule is PointerInputModule module)
            {
                module.SetPointerEventData(data);
            }
            return data;
        }

        /// <summary>
        /// Whether the pointer can reach the object: no enabled CanvasGroup on it or above it blocks
        /// raycasts, and a Selectable on it is interactable.
        /// </summary>
        private static bool Reachable(GameObject target)
        {
            UnityEngine.UI.Selectable selectable = target.GetComponent<UnityEngine.UI.Selectable>();
            // GetComponentsInParent includes the target itself, so its own CanvasGroup counts. A
            // disabled group never blocks.
            return target.GetComponentsInParent<CanvasGroup>().All(g => !g.enabled || g.blocksRaycasts)
                && (selectable == null || selectable.IsInteractable());
        }

        private void Hover(GameObject target)
        {
            // An object the pointer can't reach gets no event and raises no error, but Run still
            // steps.
            if (!Reachable(target))
            {
                return;
            }
            // Hovering the object that is already hovered sends enter again, with no exit first.
            if (hovered != null && hovered != target)
            {
                ExecuteEvents.ExecuteHierarchy(hovered, Pointer(hovered), ExecuteEvents.pointerExitHandler);
            }
            hovered = target;
            ExecuteEvents.ExecuteHierarchy(target, Pointer(target), ExecuteEvents.pointerEnterHandler);
        }

        /// <summary>Pointer down, up and click on the object, each going to the nearest handler up its hierarchy.</summary>
        private void Click(GameObject target)
        {
            if (!Reachable(target))
            {
                return;
            }
            if (hovered != target)
            {
                Hover(target);
            }
            PointerEventData data = Pointer(target);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            // A frame passes between pointer down and pointer up. Down, up and click all share one
            // event data.
            Engine.Step();
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>
        /// Drags the object to a screen position with the left button held: pointer down and begin
        /// drag where the mouse is, then the mouse moves there, leaving the object (pointer exit), with
        /// one drag, then the button is let go (pointer up, end drag), each going to the nearest
        /// handler up its hierarchy.
        /// </summary>
        private void Drag(GameObject target, Vector2 to)
        {
            if (hovered != target)
            {
                Hover(target);
            }
            PointerEventData data = Pointer(target);
            data.pointerDrag = target;
            data.dragging = true;
            // The left button stays down in the input state until the release below, across two
            // steps.
            InputState.Press(KeyCode.Mouse0);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.beginDragHandler);
            Engine.Step();
            InputState.SetMousePosition(to.x, to.y);
            // Delta is taken before position is overwritten: moving from (100, 50) to (300, 50)
            // gives (200, 0).
            data.delta = to - data.position;
            data.position = to;
            // The pointer leaves the object as it moves, so a later hover or click sends enter
            // again.
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerExitHandler);
            hovered = null;
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.dragHandler);
            Engine.Step();
            InputState.Release(KeyCode.Mouse0);
            // Pointer up and end drag see dragging as false. No pointer click follows a drag.
            data.dragging = false;
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.endDragHandler);
        }

        /// <summary>
        /// Types into an input field: its text changes, then editing ends. On a dropdown it picks the
        /// option of that text or index, on a slider it sets the value, as a click on the screen would.
        /// </summary>
        private static void Type(GameObject target, string text)
        {
            TMPro.TMP_Dropdown dropdown = target.GetComponent<TMPro.TMP_Dropdown>();
            if (dropdown != null)
            {
                // Option text is tried first, so with options 10 and 20, typing 20 picks index 1.
                // Any other text must parse as an index, or FormatException is reported by Run.
                int option = dropdown.options.FindIndex(o => o.text == text);
                dropdown.value = option >= 0 ? option : int.Parse(text, CultureInfo.InvariantCulture);
                return;
            }
            UnityEngine.UI.Slider slider = target.GetComponent<UnityEngine.UI.Slider>();
            if (slider != null)
            {
                slider.value = float.Parse(text, CultureInfo.InvariantCulture);
                return;
            }
            // The first component with a text property and an onEndEdit field or property is used.
            // Its text is set before onEndEdit is invoked with the same string.
            foreach (Component c in target.GetComponents<Component>())
            {
                PropertyInfo textProperty = c.GetType().GetProperty("text");
                FieldInfo endEdit = c.GetType().GetField("onEndEdit") ;
                PropertyInfo endEditProperty = c.GetType().GetProperty("onEndEdit");
                object evt = endEdit?.GetValue(c) ?? endEditProperty?.GetValue(c);
                if (textProperty != null && evt != null)
                {
                    textProperty.SetValue(c, text);
                    evt.GetType().GetMethod("Invoke").Invoke(evt, new object[] { text });
                    return;
                }
            }
            throw new ArgumentException(target.name + " has no input field");
        }

        /// <summary>The active hierarchy: one line an object with its components and any text it shows.</summary>
        public static string Tree(GameObject from)
        {
            StringBuilder sb = new StringBuilder();
            // With no object, only active roots are written. A given object is written whether or
            // not it is active.
            IEnumerable<GameObject> roots = from == null ? Engine.Roots().Where(r => r.activeInHierarchy) : new[] { from };
            foreach (GameObject root in roots)
            {
                Write(sb, root.transform, 0);
            }
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, Transform t, int depth)
        {
            GameObject go = t.gameObject;
            sb.Append(' ', depth * 2).Append(go.name);
            List<string> names = go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name).ToList();
            if (names.Count > 0)
            {
                sb.Append(" [").Append(string.Join(", ", names)).Append(']');
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                // Only a text property of type string is shown, as in Title [Text] "Play".
                PropertyInfo text = c.GetType().GetProperty("text", typeof(string));
                if (text != null && !(c is Transform))
                {
                    sb.Append(" \"").Append(text.GetValue(c)).Append('"');
                }
                // What the screen shows of a control's state.
                if (c is UnityEngine.UI.Toggle toggle)
                {
                    sb.Append(toggle.isOn ? " (on)" : " (off)");
                }
                else if (c is UnityEngine.UI.Slider slider)
                {
                    sb.Append(" (").Append(slider.value.ToString(CultureInfo.InvariantCulture)).Append(')');
                }
                else if (c is UnityEngine.UI.Image image && image.sprite != null)
                {
                    sb.Append(" (").Append(image.sprite.name).Append(')');
                }
                else if (c is TMPro.TMP_Dropdown dropdown)
                {
                    sb.Append(" (").Append(dropdown.value).Append(')');
                }
                else if (c is AudioSource audio)
                {
                    sb.Append(" (").Append(audio.clip != null ? audio.clip.name : "no clip").Append(", volume ")
                        .Append(audio.volume.ToString(CultureInfo.InvariantCulture)).Append(audio.isPlaying ? ", playing)" : ")");
                }
                else if (c is UnityEngine.Playables.PlayableDirector director)
                {
                    sb.Append(director.state == UnityEngine.Playables.PlayState.Playing
                        ? " (playing " + director.time.ToString("0.0", CultureInfo.InvariantCulture) + " s)" : " (not playing)");
                }
            }
            sb.Append('\n');
            // Inactive children are skipped along with everything under them. Each level of depth
            // indents by two more spaces.
            foreach (Transform child in t)
            {
                if (child.gameObject.activeSelf)
                {
                    Write(sb, child, depth + 1);
                }
            }
        }
    }
}
