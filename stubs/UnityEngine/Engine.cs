// Stand-in for the Unity player itself: the host API that the console player and the tests drive (scene and
// prefab registration, frames, keys, pointer events, presses, pause/quit) and the frame loop behind it
// (Start, FixedUpdate, Update, coroutines, LateUpdate, destroys, scene loads, in that order).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        public static string ResourcesPath;
        public static string PersistentDataPath;

        /// <summary>
        /// Each Frame moves game time forward by exactly this step times Time.timeScale, whatever
        /// wall-clock time it takes. The Unity player's deltaTime follows real time instead. So
        /// Run(0.5f) always runs Math.Round(0.5 / (1/60)) = 30 frames.
        /// </summary>
        internal const double FrameTime = 1.0 / 60.0;
        internal const double Epsilon = 1e-5;
        internal const int DontDestroyHandle = -1;

        // Clocks (game time is scaled by Time.timeScale; unscaled time drives Run).
        internal static double gameTime;
        internal static double fixedTime;
        internal static long unscaledFrames;
        internal static int frameCount;
        internal static int fixedSteps;
        internal static float timeScale = 1f;
        internal static float fixedDeltaTime = 0.02f;
        internal static bool inFixedStep;

        private static bool inFrame;
        private static int busy;                // > 0 while the engine is dispatching (frame, press, load...)
        private static bool quitPending;
        private static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> currentKeys = new HashSet<KeyCode>();

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly Stack<BuildContext> builds = new Stack<BuildContext>();
        internal static int suspend;            // > 0 while Instantiate assembles a copy

        private static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        private static readonly Dictionary<int, SceneEntry> scenes = new Dictionary<int, SceneEntry>();
        private static readonly List<PendingLoad> loads = new List<PendingLoad>();
        private static int sceneHandles;
        internal static Scene activeScene = new Scene("", -1, 0);
        internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();

        private sealed class BuildContext
        {
            public bool asset;
            public readonly List<Component> components = new List<Component>();
        }

        private sealed class PendingDestroy
        {
            public Object target;
            public double due;
        }

        internal sealed class SceneEntry
        {
            public int index;
            public string name;
            public Action build;
        }

        private sealed class PendingLoad
        {
            public SceneEntry entry;
            public AsyncOperation operation;
        }

        // ------------------------------------------------------------------ host API

        public static bool QuitRequested { get; private set; }

        public static IEnumerable<GameObject> Roots
        {
            get { return roots.Where(r => !r.destroyed).ToArray(); }
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new SceneEntry { index = buildIndex, name = name, build = build };
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabBuilders[path] = build;
            Resources.Forget(path);
        }

        public static void LoadScene(int buildIndex)
        {
            SceneEntry entry = FindScene(buildIndex);
            if (entry == null)
            {
                throw new ArgumentException("No scene registered with build index " + buildIndex);
            }
            DoLoad(entry);
        }

        public static void Run(float seconds)
        {
            long end = unscaledFrames + (long)Math.Round(seconds / FrameTime);
            while (!QuitRequested && unscaledFrames < end)
            {
                Frame();
            }
        }

        public static void KeyDown(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        public static void Frame()
        {
            if (inFrame)
            {
                throw new InvalidOperationException("Engine.Frame is not re-entrant");
            }
            inFrame = true;
            busy++;
            try
            {
                frameCount++;
                currentKeys = pendingKeys;
                pendingKeys = new HashSet<KeyCode>();

                RunStarts();

                double target = gameTime + FrameTime * timeScale;
                // With the default 0.02 s fixed step and 1/60 s frames, this loop gives five
                // FixedUpdate steps in every six frames, for 50 per second as in Unity. The
                // pattern is the same on every run because no real time enters it.
                while (fixedDeltaTime > 0f && fixedTime + fixedDeltaTime <= target + Epsilon)
                {
                    fixedTime += fixedDeltaTime;
                    fixedSteps++;
                    inFixedStep = true;
                    CallAll(MessageKind.FixedUpdate);
                    inFixedStep = false;
                    Scheduler.ResumeFixed();
                }
                gameTime = target;
                unscaledFrames++;

                CallAll(MessageKind.Update);
                Scheduler.ResumeFrame();
                CallAll(MessageKind.LateUpdate);
                Scheduler.ResumeEndOfFrame();
                ProcessDestroys();
                ProcessLoads();
                Compact();
            }
            finally
            {
                inFrame = false;
                inFixedStep = false;
                currentKeys.Clear();
                EndDispatch();
            }
        }

        public static void Pointer(GameObject target, string kind, PointerEventData data = null)
        {
            if ((object)target == null || target.destroyed)
            {
                return;
            }
            Type handlerType = PointerHandlerType(kind);
            busy++;
            try
            {
                if (data == null)
                {
                    data = new PointerEventData();
                    data.pointerEnter = target;
                    // In Unity this position is a screen coordinate from the input device. Here
                    // the default is the x and y of the target's transform position.
                    data.position = target.transform.position;
                }
                // The target's handlers, or else the nearest parent's (as Unity's ExecuteHierarchy).
                for (Transform t = target.rectTransform; (object)t != null; t = t.parentTransform)
                {
                    List<Component> handlers = t.owner.components
                        .Where(c => handlerType.IsInstanceOfType(c) && IsReceiving(c)).ToList();
                    if (handlers.Count == 0)
                    {
                        continue;
                    }
                    if (kind == "down" && (object)data.pointerPress == null)
                    {
                        data.pointerPress = t.owner;
                    }
                    foreach (Component h in handlers)
                    {
                        try
                        {
                            DispatchPointer(h, kind, data);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                    break;
                }
            }
            finally
            {
                EndDispatch();
            }
        }

        public static bool Press(GameObject target)
        {
            if ((object)target == null || !target.activeInHierarchy)
            {
                return false;
            }
            Button button = (Button)target.FindComponent(typeof(Button));
            Toggle toggle = (Toggle)target.FindComponent(typeof(Toggle));
            if (((object)button != null && !button.IsInteractable()) || ((object)toggle != null && !toggle.IsInteractable()))
            {
                return false;
            }
            Graphic graphic = (Graphic)target.FindComponent(typeof(Graphic));
            if ((object)graphic != null && (!graphic.raycastTarget || !graphic.enabled))
            {
                return false;
            }
            for (Transform t = target.rectTransform; (object)t != null; t = t.parentTransform)
            {
                foreach (Component c in t.owner.components)
                {
                    if (c is CanvasGroup g && g.enabled && (!g.interactable || !g.blocksRaycasts))
                    {
                        return false;
                    }
                }
            }
            List<IPointerClickHandler> clickHandlers = target.components
                .Where(c => c is IPointerClickHandler && !(c is Selectable) && IsReceiving(c))
                .Cast<IPointerClickHandler>().ToList();
            if ((object)button == null && (object)toggle == null && clickHandlers.Count == 0)
            {
                return false;
            }
            busy++;
            try
            {
                if ((object)button != null)
                {
                    button.onClick.Invoke();
                }
                if ((object)toggle != null)
                {
                    toggle.isOn = !toggle.isOn;
                }
                foreach (IPointerClickHandler h in clickHandlers)
                {
                    PointerEventData data = new PointerEventData();
                    data.pointerEnter = target;
                    data.pointerPress = target;
                    data.position = target.transform.position;
                    try
                    {
                        h.OnPointerClick(data);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            finally
            {
                EndDispatch();
            }
            return true;
        }

        public static void ApplicationPause(bool paused)
        {
            busy++;
            try
            {
                // Focus is always sent as the inverse of pause, right after it, and only through
                // this call. In the Unity player the two come from separate platform events and
                // need not pair this way.
                Broadcast("OnApplicationPause", paused);
                Broadcast("OnApplicationFocus", !paused);
            }
            finally
            {
                EndDispatch();
            }
        }

        public static void ApplicationQuit()
        {
            busy++;
            try
            {
                Broadcast("OnApplicationQuit", null);
            }
            finally
            {
                EndDispatch();
            }
        }

        // ------------------------------------------------------------------ frame parts

        // Input.GetKey/GetKeyDown: the keys given to KeyDown before this frame.
        internal static bool KeyActive(KeyCode key)
        {
            // A key given to KeyDown counts only during the next single frame, and never outside a
            // frame. Unity's GetKey, by contrast, stays true for as long as the key is held.
            return inFrame && currentKeys.Contains(key);
        }

        private enum MessageKind
        {
            FixedUpdate,
            Update,
            LateUpdate
        }

        private static void RunStarts()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.started || !mb.enableCalled || !mb.Alive)
                {
                    continue;
                }
                mb.started = true;
                Call(mb, Messages.For(mb.GetType()).Start, null);
            }
        }

        private static void CallAll(MessageKind kind)
        {
            // The newest first: a scene's scripts see a key before the persistent dialogs made at launch.
            for (int i = behaviours.Count - 1; i >= 0; i--)
            {
                MonoBehaviour mb = behaviours[i];
                if (!mb.started || !mb.enableCalled || !mb.Alive)
                {
                    continue;
                }
                Messages m = Messages.For(mb.GetType());
                MethodInfo method = kind == MessageKind.Update ? m.Update
                    : kind == MessageKind.FixedUpdate ? m.FixedUpdate : m.LateUpdate;
                if (method != null)
                {
                    Call(mb, method, null);
                }
            }
        }

        private static void Compact()
        {
            behaviours.RemoveAll(b => !b.Alive);
            Scheduler.Compact();
        }

        private static void EndDispatch()
        {
            busy--;
            if (busy == 0 && quitPending)
            {
                quitPending = false;
                ApplicationQuit();
                QuitRequested = true;
            }
        }

        internal static void RequestQuit()
        {
            quitPending = true;
            if (busy == 0)
            {
                busy++;
                EndDispatch();
            }
        }

        private static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.enableCalled || !mb.Alive)
                {
                    continue;
                }
                MethodInfo m = FindMethod(mb.GetType(), message, value != null);
                if (m != null)
                {
                    CallWith(mb, m, value);
                }
            }
        }

        // ------------------------------------------------------------------ scenes

        internal static SceneEntry FindScene(int buildIndex)
        {
            SceneEntry entry;
            return scenes.TryGetValue(buildIndex, out entry) ? entry : null;
        }

        internal static SceneEntry FindScene(string name)
        {
            return scenes.Values.FirstOrDefault(s => s.name == name);
        }

        // From the host (nothing dispatching) a synchronous load happens at once, else at the end of the frame.
        internal static void RequestLoad(SceneEntry entry, AsyncOperation operation)
        {
            if (operation == null && busy == 0)
            {
                DoLoad(entry);
                return;
            }
            loads.Add(new PendingLoad { entry = entry, operation = operation });
        }

        private static void ProcessLoads()
        {
            PendingLoad[] current = loads.ToArray();
            loads.Clear();
            foreach (PendingLoad p in current)
            {
                if (p.operation != null && !p.operation.allowSceneActivation)
                {
                    loads.Add(p);
                    continue;
                }
                DoLoad(p.entry);
                if (p.operation != null)
                {
                    p.operation.done = true;
                }
            }
        }

        private static void DoLoad(SceneEntry entry)
        {
            busy++;
            try
            {
                foreach (GameObject root in roots.ToArray())
                {
                    if (root.sceneHandle != DontDestroyHandle)
                    {
                        DestroyGameObject(root);
                    }
                }
                activeScene = new Scene(entry.name, entry.index, ++sceneHandles);
                RunBuild(false, () =>
                {
                    entry.build();
                    return null;
                });
                SceneManager.RaiseSceneLoaded(activeScene, LoadSceneMode.Single);
            }
            finally
            {
                EndDispatch();
            }
        }

        // Runs host build code with lifecycle held; fills placeholders of everything it added, then wakes.
        internal static GameObject RunBuild(bool asset, Func<GameObject> build)
        {
            BuildContext context = new BuildContext { asset = asset };
            builds.Push(context);
            GameObject result = null;
            try
            {
                try
                {
                    result = build();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                for (int i = 0; i < context.components.Count; i++)
                {
                    Placeholders.Fill(context.components[i]);
                }
            }
            finally
            {
                builds.Pop();
            }
            if (!Holding)
            {
                foreach (GameObject root in roots.ToArray())
                {
                    Reconcile(root);
                }
            }
            return result;
        }

        // ------------------------------------------------------------------ pointer helpers

        private static Type PointerHandlerType(string kind)
        {
            switch (kind)
            {
                case "down": return typeof(IPointerDownHandler);
                case "up": return typeof(IPointerUpHandler);
                case "enter": return typeof(IPointerEnterHandler);
                case "exit": return typeof(IPointerExitHandler);
                case "click": return typeof(IPointerClickHandler);
                case "begindrag": return typeof(IBeginDragHandler);
                case "drag": return typeof(IDragHandler);
                case "enddrag": return typeof(IEndDragHandler);
                default: throw new ArgumentException("Unknown pointer event kind: " + kind);
            }
        }

        private static void DispatchPointer(Component handler, string kind, PointerEventData data)
        {
            switch (kind)
            {
                case "down": ((IPointerDownHandler)handler).OnPointerDown(data); break;
                case "up": ((IPointerUpHandler)handler).OnPointerUp(data); break;
                case "enter": ((IPointerEnterHandler)handler).OnPointerEnter(data); break;
                case "exit": ((IPointerExitHandler)handler).OnPointerExit(data); break;
                case "click": ((IPointerClickHandler)handler).OnPointerClick(data); break;
                case "begindrag": ((IBeginDragHandler)handler).OnBeginDrag(data); break;
                case "drag": ((IDragHandler)handler).OnDrag(data); break;
                case "enddrag": ((IEndDragHandler)handler).OnEndDrag(data); break;
            }
        }

        private static bool IsReceiving(Component c)
        {
            return c is Behaviour b ? b.IsActiveAndEnabled : c.Alive && c.owner.activeInHierarchy;
        }
    }
}
