/*
 * Splits each typed line into words, matches the first word and the word count in Apply, and hands
 * the work to Host or to scene objects found by type. Run returns false for a bare quit and
 * otherwise reports whether Host still wants to go on, so the caller's read loop stops in either
 * case. Show reads the menus manager, every UIAnimator, the visible Texts, the skill buttons and
 * the tooltip, and prints numbers in invariant culture with at most two decimals, so the output
 * does not depend on the machine's locale.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace BigOS.Example
{
    /// <summary>
    /// The host's input: turns each typed command into frames, clicks, keys and pointer events.
    /// </summary>
    public static class Commands
    {
        public const string Usage = "commands: wait S | click NAME | key esc | hold NAME S | enter NAME | exit NAME | mouse X Y"
            + " | tooltip TEXT S | points N | hub NAME on|off | show | quit   (NAME: a name or a Parent/Child path)";

        /// <summary>
        /// Runs one command; false once the program should end.
        /// </summary>
        public static bool Run(string line)
        {
            // Removing empty entries means repeated or leading spaces make no empty words; an
            // empty line gives no words at all, so FirstOrDefault in Apply yields null and falls
            // to the default case.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Quit only counts as the sole word; "quit now" goes to Apply, fails to match and
            // prints the usage text.
            if (words.Length == 1 && words[0] == "quit")
            {
                return false;
            }
            // A line that matches no command, or whose named object is not found, prints the usage
            // text and the program keeps running.
            if (!Apply(words))
            {
                Console.WriteLine(Usage);
            }
            // Even a command that succeeded can end the program if it led Host to request
            // quitting.
            return !Host.QuitRequested;
        }

        static bool Apply(string[] words)
        {
            var seconds = 0f;
            // Any command may end in a number, so it is parsed once here; for "wait 1.5" seconds
            // is 1.5 and timed is true. A lone word is never read as a time.
            var timed = words.Length > 1 && Number(words[^1], out seconds);
            switch (words.FirstOrDefault())
            {
                // "wait" followed by a word that is not a number fails the guard and falls to
                // default.
                case "wait" when words.Length == 2 && timed:
                    Host.Run(seconds);
                    return true;
                case "click" when words.Length == 2:
                    // Click's own result is passed on, so an unknown NAME prints the usage text.
                    return Host.Click(words[1]);
                case "key" when words.Length == 2 && words[1] == "esc":
                    Host.Press(KeyCode.Escape);
                    return true;
                // Sends enter, down, waits the seconds, then up and exit, as a pointer held on the
                // object would. If the enter fails, nothing else is sent; the down and up results
                // are ignored and only the exit's result is returned.
                case "hold" when words.Length == 3 && timed:
                    if (!Host.Send<IPointerEnterHandler>(words[1], (handler, data) => handler.OnPointerEnter(data)))
                    {
                        return false;
                    }
                    Host.Send<IPointerDownHandler>(words[1], (handler, data) => handler.OnPointerDown(data));
                    Host.Run(seconds);
                    Host.Send<IPointerUpHandler>(words[1], (handler, data) => handler.OnPointerUp(data));
                    return Host.Send<IPointerExitHandler>(words[1], (handler, data) => handler.OnPointerExit(data));
                case "enter" when words.Length == 2:
                    return Host.Send<IPointerEnterHandler>(words[1], (handler, data) => handler.OnPointerEnter(data));
                case "exit" when words.Length == 2:
                    return Host.Send<IPointerExitHandler>(words[1], (handler, data) => handler.OnPointerExit(data));
                // Both coordinates must parse, or the case is skipped and usage is printed.
                case "mouse" when words.Length == 3 && Number(words[1], out var x) && Number(words[2], out var y):
                    Host.MoveMouse(x, y);
                    return true;
                // The tooltip text may hold spaces: the words between the command and the final
                // number are joined, so "tooltip Hello world 2" submits "Hello world" with 2
                // seconds.
                case "tooltip" when words.Length >= 3 && timed:
                    var text = string.Join(" ", words[1..^1]);
                    Host.Run(seconds, () => Object.FindObjectOfType<BigosTooltip>().SubmitString(text));
                    return true;
                // A negative N lowers the ability points.
                case "points" when words.Length == 2 && int.TryParse(words[1], out var points):
                    Object.FindObjectOfType<BigosSkillTreeManager>().AbilityPoints.value += points;
                    return true;
                case "hub" when words.Length == 3 && (words[2] == "on" || words[2] == "off"):
                    // A missing object leaves hub null through the null-conditional, so the
                    // command returns false.
                    var hub = GameObject.Find(words[1])?.GetComponent<UIAnimatorHub>();
                    if (hub != null)
                    {
                        hub.Active = words[2] == "on";
                    }
                    return hub != null;
                case "show" when words.Length == 1:
                    Show();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Prints what the screen would hold.
        /// </summary>
        public static void Show()
        {
            var menus = Object.FindObjectOfType<BigOSMenusManager>();
            Console.WriteLine($"menusState {menus.menusState}, uiState {menus.uiState}, pauseInt {menus.pauseInt}");
            // Inactive objects are included, so hidden animators are listed too; "shown" needs
            // both the animator's active flag and the object active in the hierarchy, and alpha
            // reads 1 where there is no CanvasGroup.
            foreach (var animator in Object.FindObjectsOfType<UIAnimator>(true))
            {
                var position = animator.transform.localPosition;
                var scale = animator.transform.localScale;
                Console.WriteLine($"animator {animator.gameObject.name}: {(animator.active && animator.gameObject.activeInHierarchy ? "shown" : "hidden")}"
                    + $", position {N(position.x)} {N(position.y)}, scale {N(scale.x)} {N(scale.y)}, alpha {N(animator.GetComponent<CanvasGroup>()?.alpha ?? 1f)}");
            }
            // Texts are printed as Parent/Name, so the many labels named "Label" can be told apart
            // by their button.
            foreach (var text in Object.FindObjectsOfType<Text>(false).Where(text => text.text != "" && Visible(text.transform)))
            {
                Console.WriteLine($"text {text.transform.parent.gameObject.name}/{text.gameObject.name}: {text.text}");
            }
            var skillTree = Object.FindObjectOfType<BigosSkillTreeManager>();
            foreach (var skill in Object.FindObjectsOfType<BigosSkillTreeInteractable>(false))
            {
                var color = skill.GetComponent<Image>().color;
                // ElementAtOrDefault prints level 0 for a skill id beyond the end of the level
                // list.
                Console.WriteLine($"skill {skill.gameObject.name}: {skill.reflexiveButton.state}, colour {N(color.r)} {N(color.g)} {N(color.b)}"
                    + $", scale {N(skill.transform.localScale.x)}, level {skillTree.SkillLevel.value.ElementAtOrDefault(skill._skillId)}");
            }
            Console.WriteLine($"ability points {skillTree.AbilityPoints.value}");
            var tooltip = Object.FindObjectOfType<BigosTooltip>();
            // The first active aligned panel is the one shown, or none if all are off.
            var panel = tooltip.alignedPanels.FirstOrDefault(p => p.activeSelf);
            Console.WriteLine($"tooltip {tooltip._stateOfTooltip}, alpha {N(tooltip.GetComponent<CanvasGroup>().alpha)}"
                + $", panel {(panel != null ? panel.name : "none")}, text {tooltip.stashedText}");
        }

        /// <summary>
        /// A text is seen unless a UIAnimator above it is hidden or a CanvasGroup above it is transparent.
        /// </summary>
        static bool Visible(Transform transform)
        {
            // Walks from the text itself up to the root; one hidden animator or zero-alpha group
            // anywhere on the way hides it. In the test below, && binds before ||.
            for (; transform != null; transform = transform.parent)
            {
                var animator = transform.GetComponent<UIAnimator>();
                var group = transform.GetComponent<CanvasGroup>();
                if (animator != null && !animator.active || group != null && group.alpha <= 0f)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Invariant culture makes "1.5" parse the same on every locale; NumberStyles.Float also
        /// allows a sign and an exponent.
        /// </summary>
        static bool Number(string word, out float value) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        /// <summary>
        /// For example 0.333 prints "0.33", 0.5 prints "0.5" and 1 prints "1".
        /// </summary>
        static string N(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
