// Stand-in for the Unity engine's player loop, for the host program: runs frames of 1/60 s, clears the
// scene, and prints the active scene as text in place of a renderer.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame is exactly 1/60 s of game time, unlike Unity, where deltaTime follows the
        /// real time between frames.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public static bool quitRequested;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static int frame;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public bool endOfFrame;
            public int frame;
        }

        public static void Clear()
        {
            roots.Clear();
            routines.Clear();
            touching.Clear();
            Resources.Clear();
            Input.keysDown.Clear();
            Time.timeScale = 1f;
            quitRequested = false;
        }

        // The key is down during the next frame.
        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }

        // Start, Update, trigger checks, LateUpdate, animators, then coroutines.
        public static void Frame()
        {
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            List<Animator> animators = new List<Animator>();
            foreach (GameObject go in ActiveObjects())
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour script) scripts.Add(script);
                    if (c is Animator animator) animators.Add(animator);
                }
            foreach (MonoBehaviour s in scripts)
                if (!s.started && s.gameObject.activeInHierarchy)
                {
                    s.started = true;
                    s.Call("Start");
                }
            Run(scripts, "Update");
            Triggers();
            Run(scripts, "LateUpdate");
            foreach (Animator a in animators)
                if (a.gameObject.activeInHierarchy) a.Advance(Time.deltaTime);
            Resume(false);
            Resume(true);
            Input.keysDown.Clear();
        }

        static void Run(List<MonoBehaviour> scripts, string method)
        {
            foreach (MonoBehaviour s in scripts)
                if (s.started && s.gameObject.activeInHierarchy) s.Call(method);
        }

        // OnTriggerEnter2D goes to the scripts of both objects when two active boxes begin to overlap.
        static void Triggers()
        {
            // Unlike Unity, any two overlapping BoxCollider2D fire here, with no Rigidbody2D or
            // isTrigger needed, and no Stay or Exit calls are made.
            List<BoxCollider2D> boxes = new List<BoxCollider2D>();
            foreach (GameObject go in ActiveObjects())
            {
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                if (box != null) boxes.Add(box);
            }
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    if (!Overlap(boxes[i], boxes[j])) continue;
                    now.Add((boxes[i], boxes[j]));
                    if (!touching.Contains((boxes[i], boxes[j])) && !touching.Contains((boxes[j], boxes[i]))) entered.Add((boxes[i], boxes[j]));
                }
            touching = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Send(a, b);
                if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) Send(b, a);
            }
        }

        static void Send(Collider2D to, Collider2D other)
        {
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour script) script.Call("OnTriggerEnter2D", other);
        }

        // World-space boxes; a box turned a quarter swaps its sides.
        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            // Turns other than quarter turns are ignored and the box stays upright, where Unity
            // tests the rotated box.
            Vector3 ca = a.transform.TransformPoint(a.offset), cb = b.transform.TransformPoint(b.offset);
            Vector2 sa = WorldSize(a), sb = WorldSize(b);
            return System.Math.Abs(ca.x - cb.x) * 2 < sa.x + sb.x && System.Math.Abs(ca.y - cb.y) * 2 < sa.y + sb.y;
        }

        static Vector2 WorldSize(BoxCollider2D box)
        {
            Vector3 scale = box.transform.WorldScale;
            Vector2 size = new Vector2(System.Math.Abs(box.size.x * scale.x), System.Math.Abs(box.size.y * scale.y));
            float angle = ((box.transform.WorldAngle % 180f) + 180f) % 180f;
            return angle > 45f && angle < 135f ? new Vector2(size.y, size.x) : size;
        }

        // The first step runs at once; after `yield return null` it goes on next frame, after
        // WaitForEndOfFrame at the end of the frame. It stops with its object.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Step(new Routine { owner = owner, body = body });
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            routines.Remove(r);
            if (!r.owner.gameObject.activeInHierarchy || !r.body.MoveNext()) return;
            // Any yield other than WaitForEndOfFrame resumes next frame, so WaitForSeconds doesn't
            // wait its time here, unlike Unity.
            r.endOfFrame = r.body.Current is WaitForEndOfFrame;
            r.frame = frame;
            routines.Add(r);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
                if (r.endOfFrame == endOfFrame && (endOfFrame ? r.frame <= frame : r.frame < frame)) Step(r);
        }

        internal static List<GameObject> ActiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) Collect(root, list);
            return list;
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            if (!go.activeSelf) return;
            list.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, list);
        }

        // Each active object, indented under its parent: name, local position, turn, scale, size, and what it shows.
        public static string Print()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in roots) PrintTree(root, 0, sb);
            return sb.ToString();
        }

        static void PrintTree(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeSelf) return;
            Transform t = go.transform;
            sb.Append(' ', depth * 2).Append(go.name).Append(" (").Append(Number(t.localPosition.x)).Append(", ").Append(Number(t.localPosition.y)).Append(')');
            string turn = Number(t.localEulerAngles.z);
            if (turn != "0" && turn != "360") sb.Append(" turned ").Append(turn);
            string scale = Number(t.localScale.x) + "x" + Number(t.localScale.y);
            if (scale != "1x1") sb.Append(" scale ").Append(scale);
            string size = t is RectTransform rect ? Number(rect.sizeDelta.x) + "x" + Number(rect.sizeDelta.y) : "0x0";
            if (size != "0x0") sb.Append(" size ").Append(size);
            UI.Text text = go.GetComponent<UI.Text>();
            if (text != null) sb.Append(" \"").Append(text.text).Append('"');
            UI.Image image = go.GetComponent<UI.Image>();
            Sprite sprite = image != null ? image.sprite : go.GetComponent<SpriteRenderer>()?.sprite;
            if (sprite != null) sb.Append(" [").Append(sprite.name).Append(']');
            if (image != null && image.fillAmount < 1f) sb.Append(" fill ").Append(Number(image.fillAmount));
            sb.AppendLine();
            foreach (Transform child in t.children) PrintTree(child.gameObject, depth + 1, sb);
        }

        static string Number(float value) { return value.ToString("0.##", CultureInfo.InvariantCulture); }
    }
}
