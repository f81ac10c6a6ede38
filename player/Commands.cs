/*
 * The typed commands that stand in for the touch screen, and `show`, which prints what the screen
 * shows: the active scene, the open dialogs, every visible text and the answer rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Turns one typed line into a simulated touch, key or lifecycle event, or into a printout of
    /// what the screen shows. Run splits the line into a command word and its argument and
    /// dispatches on the word. Tap and press find their targets through Active, a preorder walk
    /// over Engine.Roots that skips inactive subtrees. Tap, press, swipe, key, pause and resume are
    /// each followed by one Engine.Frame; wait, show, quit and unknown words return before it. Show
    /// walks the same roots but also skips objects hidden by zero scale or a transparent
    /// CanvasGroup, and prints texts, dialogs and word rows.
    /// </summary>
    public static class Commands
    {
        public static void Run(string line)
        {
            // Splits at the first run of spaces into at most two words, so everything after the
            // command word stays together as one argument; a blank line yields no words and is
            // ignored.
            string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            // The argument is null when the line holds only the command word.
            string arg = words.Length > 1 ? words[1].Trim() : null;
            switch (words[0])
            {
                case "wait":
                    // Parsed with the invariant culture, so "0.5" reads the same under any locale;
                    // wait returns before the trailing Engine.Frame.
                    Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    return;
                case "tap":
                    Tap(arg);
                    break;
                case "press":
                    // NAME N presses the Nth active match (the first by default).
                    string[] parts = arg.Split(' ');
                    int nth = 1;
                    // With exactly two words the second must parse as an integer or nothing is
                    // pressed; otherwise nth stays 1. The match compares the whole last path
                    // segment, so "press BtnEnter 2" takes the second active object named BtnEnter
                    // (or BtnEnter(Clone)) in preorder, and a count of zero or less skips nothing
                    // and takes the first.
                    GameObject target = parts.Length == 2 && !int.TryParse(parts[1], out nth) ? null
                        : Active().Where(go => PathOf(go.transform).EndsWith("/" + parts[0])).Skip(nth - 1).FirstOrDefault();
                    // Refused both when nothing matched and when Engine.Press reports false; the
                    // frame still runs afterwards.
                    if (target == null || !Engine.Press(target))
                    {
                        Console.WriteLine("press refused: " + arg);
                    }
                    break;
                case "swipe":
                    Swipe(arg);
                    break;
                case "key":
                    // The argument must be a KeyCode member name spelled exactly, since this
                    // Enum.Parse overload is case-sensitive.
                    Engine.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                    break;
                case "pause":
                    Engine.ApplicationPause(true);
                    break;
                case "resume":
                    Engine.ApplicationPause(false);
                    break;
                case "show":
                    Show();
                    // Show only reads the hierarchy, so it returns without advancing a frame.
                    return;
                case "quit":
                    Engine.ApplicationQuit();
                    // The game's quit handling runs through Engine before the process exits with
                    // code 0.
                    Environment.Exit(0);
                    return;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    return;
            }
            // Reached only by tap, press, swipe, key, pause and resume.
            Engine.Frame();
        }

        // Runs the public handler Method of the active component of class Type, as its button would.
        private static void Tap(string arg)
        {
            // Expects "Type.Method arg1 arg2 ...": the words after the first give both the
            // parameter count used to pick the overload and the argument values.
            string[] parts = arg.Split(' ');
            string[] typeAndMethod = parts[0].Split('.');
            // Takes only the first enabled component of that class name across active objects in
            // preorder; a later component of the same class is never tried, even when the first
            // one lacks the method.
            MonoBehaviour target = Active().SelectMany(go => go.GetComponents<MonoBehaviour>())
                .FirstOrDefault(c => c.GetType().Name == typeAndMethod[0] && c.enabled);
            MethodInfo method = target == null ? null : target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == typeAndMethod[1] && m.GetParameters().Length == parts.Length - 1);
            if (method == null)
            {
                Console.WriteLine("nothing to tap: " + arg);
                return;
            }
            object[] values;
            try
            {
                // Each word is converted to its parameter's type with the invariant culture, so
                // "tap ShopDlg.BtnBuyClicked 2" passes the int 2; a word that cannot be converted
                // refuses the tap before the handler runs.
                values = method.GetParameters()
                    .Select((p, i) => Convert.ChangeType(parts[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                Console.WriteLine("tap refused: " + arg);
                return;
            }
            try
            {
                // An exception thrown inside the handler is unwrapped and logged instead of
                // leaving Run, so the trailing frame still runs.
                method.Invoke(target, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // Presses the first letter, drags over the others in order and releases.
        private static void Swipe(string letters)
        {
            // Letters are looked up among the direct children of the pan's CenterPoint, by object
            // name.
            Transform pan = Pan.Instance.transform.Find("CenterPoint");
            List<GameObject> path = new List<GameObject>();
            foreach (char c in letters.ToUpperInvariant())
            {
                // Excluding children already on the path lets a repeated letter map to a second
                // tile: "EEL" needs two children named E, and if any letter has no free tile
                // nothing is sent at all.
                GameObject letter = Enumerable.Range(0, pan.childCount).Select(i => pan.GetChild(i).gameObject)
                    .FirstOrDefault(go => go.name == c.ToString() && !path.Contains(go));
                if (letter == null)
                {
                    Console.WriteLine("no letter " + c + " on the pan");
                    return;
                }
                path.Add(letter);
            }
            // For "TEA" this sends down on T, drag on E, drag on A, then up on A.
            for (int i = 0; i < path.Count; i++)
            {
                Engine.Pointer(path[i], i == 0 ? "down" : "drag");
            }
            Engine.Pointer(path[path.Count - 1], "up");
        }

        private static void Show()
        {
            Console.WriteLine("--- show ---");
            Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            foreach (Dialog dialog in Active().SelectMany(go => go.GetComponents<Dialog>()))
            {
                Console.WriteLine("dialog: " + dialog.GetType().Name);
            }
            foreach (GameObject root in Engine.Roots)
            {
                ShowTree(root.transform);
            }
            Console.WriteLine("--- end ---");
        }

        private static void ShowTree(Transform t)
        {
            // Anything that hides an object hides its whole subtree: being inactive, an x scale of
            // zero, or a CanvasGroup of alpha 0 on the object itself.
            if (!t.gameObject.activeSelf || t.localScale.x == 0 || t.GetComponents<CanvasGroup>().Any(g => g.alpha == 0))
            {
                return;
            }
            foreach (Text text in t.GetComponents<Text>())
            {
                if (text.enabled && text.text != string.Empty && text.color.a > 0)
                {
                    // A button's label (Unity names it "Text") is shown under the button's name; a
                    // coloured text with its colour.
                    Color32 c = text.color;
                    // Pure white (255+255+255) prints no colour; any other, e.g. red 255,0,0, adds
                    // " (#FF0000)". Line breaks in the text print as " / ".
                    string colour = c.r + c.g + c.b == 3 * 255 ? string.Empty : string.Format(" (#{0:X2}{1:X2}{2:X2})", c.r, c.g, c.b);
                    Console.WriteLine(Name(t.name == "Text" ? t.parent : t) + ": " + text.text.Replace("\n", " / ") + colour);
                }
            }
            // A Word with cells prints as one row and its children are not walked, so the row's
            // letters are not listed again as texts.
            Word word = t.GetComponents<Word>().FirstOrDefault();
            if (word != null && word.Cells != null)
            {
                // The butterfly mark goes on the row whose object name equals WordRegion's current
                // butterfly word, and only while the butterfly object is active.
                bool butterfly = WordRegion.Instance.butterFly.activeSelf && t.name == WordRegion.Instance.currButterflyWord;
                Console.WriteLine("row: " + string.Join(" ", word.Cells.Select(Cell)) + (butterfly ? " (butterfly)" : string.Empty));
                return;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                ShowTree(t.GetChild(i));
            }
        }

        // A cell shows its letter once found or hinted, a star on the coin word, else a blank.
        private static string Cell(Cell cell)
        {
            if (cell == null)
            {
                return "_";
            }
            // A letter counts as shown when it is scaled above zero, its image is not transparent
            // and its sprite's name is a single character, which is then printed. Failing that,
            // any letter scaled above zero with some sprite, even a transparent one, gives "*";
            // otherwise "_".
            WordLetter[] letters = cell.GetComponentsInChildren<WordLetter>();
            WordLetter letter = letters.FirstOrDefault(l => l.transform.localScale.x > 0 && l.Img.color.a > 0 && l.Img.sprite != null && l.Img.sprite.name.Length == 1);
            if (letter != null)
            {
                return letter.Img.sprite.name;
            }
            return letters.Any(l => l.transform.localScale.x > 0 && l.Img.sprite != null) ? "*" : "_";
        }

        private static string Name(Transform t)
        {
            // Instantiated copies carry "(Clone)" in their names; stripping it lets commands and
            // printouts use the prefab's own name.
            return t.name.Replace("(Clone)", string.Empty);
        }

        private static string PathOf(Transform t)
        {
            // Builds the path from the root down, each name prefixed by "/", e.g. "/ShopDlg/Close"
            // for a Close child of a root named ShopDlg.
            return (t.parent == null ? string.Empty : PathOf(t.parent)) + "/" + Name(t);
        }

        private static IEnumerable<GameObject> Active()
        {
            // A lazy preorder over all roots; each enumeration walks the current hierarchy again.
            return Engine.Roots.SelectMany(root => Tree(root.transform)).Select(t => t.gameObject);
        }

        private static IEnumerable<Transform> Tree(Transform t)
        {
            // An inactive object ends the walk at that point, so nothing below it is returned even
            // when its own children are active.
            if (!t.gameObject.activeSelf)
            {
                yield break;
            }
            yield return t;
            for (int i = 0; i < t.childCount; i++)
            {
                foreach (Transform child in Tree(t.GetChild(i)))
                {
                    yield return child;
                }
            }
        }
    }
}
