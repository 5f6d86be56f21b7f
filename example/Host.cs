// The typed commands of the start: show, type, call, key, mouse, wait, scene.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Host
    {
        public static string ProjectDir()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Example.csproj")))
            {
                dir = dir.Parent;
            }
            return dir == null ? AppContext.BaseDirectory : dir.FullName;
        }

        public static void Execute(string line, TextWriter output)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            try
            {
                switch (words[0])
                {
                    case "show":
                        Show(words.Length > 1 ? words[1] : null, output);
                        break;
                    case "type":
                        Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : string.Empty;
                        break;
                    case "call":
                        Call(Find(words[1]), words[2], output);
                        Engine.Frame();
                        break;
                    case "key":
                        Engine.PressKey(words[1]);
                        break;
                    case "wait":
                        Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    case "mouse":
                        string[] mouse = words[2].Split(' ');
                        var at = new Vector3((float)Argument(words[1], typeof(float)), (float)Argument(mouse[0], typeof(float)), 0);
                        if (mouse[1] == "move")
                        {
                            Engine.MouseMove(at);
                        }
                        else
                        {
                            Engine.MouseButton(at, mouse[1] == "down");
                        }
                        break;
                    case "set":
                        SetStatic(words[1], words.Length > 2 ? words[2] : string.Empty);
                        break;
                    case "scene":
                        SceneManager.LoadScene(words[1]);
                        Engine.Frame();
                        break;
                    default:
                        output.WriteLine("unknown command: " + words[0]);
                        break;
                }
            }
            catch (Exception e)
            {
                output.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }

        static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null)
            {
                throw new ArgumentException("no active object at " + path);
            }
            return go;
        }

        /// <summary>Invokes a method the way a UI event does: "Component.method" with one
        /// argument at most (a number, true/false, @path for an object, or text), or a button's
        /// "Button.onClick" with the listeners the scene gave it.</summary>
        static void Call(GameObject go, string rest, TextWriter output)
        {
            string[] parts = rest.Split(new[] { ' ' }, 2);
            string[] target = parts[0].Split('.');
            object receiver = target[0] == "GameObject" ? (object)go
                : go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == target[0]);
            if (receiver == null)
            {
                throw new ArgumentException("no " + target[0] + " on " + go.name);
            }
            if (receiver.GetType().GetProperty(target[1])?.GetValue(receiver) is UnityEngine.Events.UnityEvent uiEvent)
            {
                uiEvent.Invoke();
                return;
            }
            MethodInfo method = receiver.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == target[1] && m.GetParameters().Length == (parts.Length > 1 ? 1 : 0));
            object[] args = parts.Length > 1 ? new[] { Argument(parts[1], method.GetParameters()[0].ParameterType) } : null;
            method.Invoke(receiver, args);
        }

        static object Argument(string text, Type type)
        {
            if (text.StartsWith("@"))
            {
                GameObject go = Find(text.Substring(1));
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            return type == typeof(string) ? text : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Sets a static field of the project ("Global.classroomname gz"), as the parts of
        /// the app that hand such values on would before a scene opens.</summary>
        static void SetStatic(string name, string text)
        {
            int dot = name.LastIndexOf('.');
            FieldInfo field = typeof(Global).Assembly.GetType(name.Substring(0, dot), true).GetField(name.Substring(dot + 1));
            field.SetValue(null, Argument(text, field.FieldType));
        }

        /// <summary>Prints the active objects (under path) with what they display.</summary>
        public static void Show(string path, TextWriter output)
        {
            var roots = path == null
                ? Engine.Roots()
                : new[] { Find(path) };
            foreach (GameObject root in roots)
            {
                Print(root, Prefix(root), output);
            }
        }

        static string Prefix(GameObject go)
        {
            return go.transform.parent == null ? go.name : Prefix(go.transform.parent.gameObject) + "/" + go.name;
        }

        static void Print(GameObject go, string path, TextWriter output)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            string shown = string.Empty;
            Text text = go.GetComponent<Text>();
            InputField input = go.GetComponent<InputField>();
            Toggle toggle = go.GetComponent<Toggle>();
            Image image = go.GetComponent<Image>();
            if (text != null && text.enabled)
            {
                shown += " \"" + text.text + "\"";
            }
            if (input != null)
            {
                shown += " [" + input.text + "]";
            }
            if (toggle != null)
            {
                shown += toggle.isOn ? " (on)" : " (off)";
            }
            if (image != null && image.sprite != null && !string.IsNullOrEmpty(image.sprite.name))
            {
                shown += " <" + image.sprite.name + ">";
            }
            output.WriteLine(path + shown);
            foreach (Transform child in go.transform)
            {
                Print(child.gameObject, path + "/" + child.name, output);
            }
        }
    }
}
