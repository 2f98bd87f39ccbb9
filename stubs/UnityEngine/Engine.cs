// Part of the game engine's stand-in: the scene, the player loop and the player's input.
// Each frame: Start for new scripts, Update, the coroutines, LateUpdate, OnGUI, then the
// objects destroyed during the frame go, and a scene load is made. Application.Quit ends the loop
// after OnApplicationQuit.
using System;
using System.Collections.Generic;
using System.IO;

using Phone;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly System.Collections.Concurrent.ConcurrentQueue<Action> nextFrame = new System.Collections.Concurrent.ConcurrentQueue<Action>();
        internal static bool quitRequested;
        internal static int levelToLoad = -1;

        /// <summary>How many scene loads the game has made.</summary>
        public static int LevelsLoaded { get; private set; }

        /// <summary>Where the log, the traces and the screen go; the player prints them.</summary>
        public static Action<string> Output = Console.WriteLine;

        /// <summary>What OnGUI drew at the last frame, one line a window, label or button.</summary>
        public static string ScreenText { get; private set; } = "";

        public static bool HasQuit { get; private set; }

        /// <summary>Empties the scene and sets the paths of the data, the saved files and the phone's settings.</summary>
        public static void Reset(string dataPath, string persistentDataPath, string deviceFile)
        {
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear();
            behaviours.Clear();
            toDestroy.Clear();
            Coroutine.running.Clear();
            touched.Clear();
            Action pending;
            while (nextFrame.TryDequeue(out pending)) { }
            quitRequested = HasQuit = false;
            levelToLoad = -1;
            LevelsLoaded = 0;
            ScreenText = "";
            Application.dataPath = Path.GetFullPath(dataPath);
            Application.persistentDataPath = Path.GetFullPath(persistentDataPath);
            Directory.CreateDirectory(Application.persistentDataPath);
            Application.logCallback = null;
            Device.Load(deviceFile);
            PlayerPrefs.Load();
            Time.Reset();
            GUI.Reset();
            Input.Reset();
        }

        internal static void Trace(string line) { Output(line); }

        /// <summary>Presses the button of that caption as soon as one is drawn.</summary>
        public static void Press(string caption) { GUI.pendingPress = caption; }

        public static string PendingPress { get { return GUI.pendingPress; } }

        static readonly List<GameObject> touched = new List<GameObject>();

        /// <summary>A touch on the object: in the next frame, after the new scripts have started, it gets OnClick (as NGUI sends it).</summary>
        public static void Click(GameObject go) { touched.Add(go); }

        public static void KeyDown(KeyCode key) { Input.down.Add(key); }

        /// <summary>
        /// What the phone's native side does with UnitySendMessage: at the start of the next frame,
        /// the named active object gets the message with the text.
        /// </summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            nextFrame.Enqueue(() =>
            {
                Trace("[phone] " + objectName + "." + methodName + "(" + message + ")");
                GameObject go = GameObject.Find(objectName);
                if (go == null) Debug.LogError("SendMessage: no object " + objectName);
                else go.SendMessage(methodName, message);
            });
        }

        /// <summary>Runs an outside service's answer at the start of the next frame, on the main thread.</summary>
        public static void NextFrame(Action action) { nextFrame.Enqueue(action); }

        static List<MonoBehaviour> Live()
        {
            return behaviours.FindAll(b => !b.destroyed && b.awakened && b.enabled && b.gameObject.activeInHierarchy);
        }

        static void SendAll(string message, bool startedOnly)
        {
            foreach (MonoBehaviour b in Live())
                if ((!startedOnly || b.started) && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Messages.Send(b, message);
        }

        public static void Frame()
        {
            if (HasQuit) return;
            Time.NextFrame();
            Action queued;
            for (int n = nextFrame.Count; n > 0 && nextFrame.TryDequeue(out queued); n--)
            {
                try
                {
                    queued();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (MonoBehaviour b in Live())
            {
                if (b.started) continue;
                b.started = true;
                Messages.Send(b, "Start");
            }
            foreach (GameObject go in touched.ToArray())
                if (go.activeInHierarchy) go.SendMessage("OnClick");
            touched.Clear();
            SendAll("Update", true);
            Coroutine.Tick();
            SendAll("LateUpdate", true);
            GUI.BeginPass();
            SendAll("OnGUI", true);
            ScreenText = GUI.EndPass();
            Input.down.Clear();
            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            if (levelToLoad >= 0) LoadLevel();
            if (quitRequested)
            {
                SendAll("OnApplicationQuit", false);
                PlayerPrefs.Save();
                HasQuit = true;
                Trace("[app] quit");
            }
        }

        // A scene load: the roots that hold no kept object go, then the rest get OnLevelWasLoaded.
        static void LoadLevel()
        {
            int level = levelToLoad;
            levelToLoad = -1;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.HoldsKept()) DestroyNow(go);
            LevelsLoaded++;
            Trace("[engine] load level " + level);
            foreach (MonoBehaviour b in Live())
            {
                System.Reflection.MethodInfo m = Messages.Find(b.GetType(), "OnLevelWasLoaded", new[] { typeof(int) });
                if (m != null) Messages.Invoke(b, m, new object[] { level });
            }
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awakened)
            {
                b.awakened = true;
                Messages.Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed) Messages.Send(b, "OnEnable");
        }

        // Calls Awake and OnEnable, or OnDisable, on the scripts whose object became active or inactive.
        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.destroyed) continue;
                if (active) Wake(b);
                else if (b.awakened && b.enabled) Messages.Send(b, "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
        }

        internal static void Destroy(Object obj, bool now)
        {
            if (obj == null) return;
            if (now) DestroyNow(obj);
            else if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                if (c != null) DestroyComponent(c);
                obj.destroyed = true;
                return;
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.awakened && b.enabled && active) Messages.Send(b, "OnDisable");
                DestroyComponent(c);
            }
            go.transform.parent = null;
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.awakened) Messages.Send(b, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            behaviours.Remove(c as MonoBehaviour);
        }

        internal static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        internal static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                else found.AddRange(go.GetComponents(type));
            }
            return found.ToArray();
        }
    }
}
