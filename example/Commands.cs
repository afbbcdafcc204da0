// The host's commands, one a line: tap X Y, key escape, call NAME METHOD [ARG], wait SECONDS, show.
using System;
using System.Globalization;
using UnityEngine;

public static class Commands
{
    public static void Run(string line)
    {
        // Empty entries are dropped, so extra spaces don't change the word count. Each branch also
        // checks the count, so a known word with the wrong count falls through to Unknown command,
        // and a blank line does nothing.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = w.Length > 0 ? w[0] : string.Empty;
        if (command == "tap" && w.Length == 3)
        {
            // A pixel of the 768x1280 screen, origin bottom left; GameController's box takes the tap.
            Input.mousePosition = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture));
            // Find sees only active objects, and SceneLayout makes GameController inactive, so
            // until it is turned on a tap only moves the mouse position.
            GameObject controller = GameObject.Find("GameController");
            if (controller != null) controller.SendMessage("OnMouseDown");
        }
        else if (command == "key" && w.Length == 2 && w[1] == "escape")
        {
            // The key stays in Input until the end of the frame that runs here, so that frame's
            // scripts see it.
            Host.PressKey(KeyCode.Escape);
            Host.Frame();
        }
        else if (command == "call" && (w.Length == 3 || w.Length == 4))
        {
            GameObject target = GameObject.Find(w[1]);
            if (target == null) Console.WriteLine("No active object " + w[1]);
            else target.SendMessage(w[2], w.Length == 4 ? Argument(w[3]) : null);
        }
        else if (command == "wait" && w.Length == 2)
        {
            // Seconds become whole frames, rounded: wait 0.5 is 0.5 / (1/60) = 30 frames. The loop
            // stops early once the game asks to quit.
            int frames = (int)Math.Round(double.Parse(w[1], CultureInfo.InvariantCulture) / Host.FrameTime);
            for (int i = 0; i < frames && !Host.quitRequested; i++) Host.Frame();
        }
        else if (command == "show" && w.Length == 1)
        {
            Console.Write(Host.Print());
        }
        else if (command != string.Empty)
        {
            Console.WriteLine("Unknown command: " + line);
        }
    }

    static object Argument(string word)
    {
        // "true" or "false" becomes a bool, and anything else must be an integer: "1.5" throws
        // FormatException, which Program prints.
        if (bool.TryParse(word, out bool flag)) return flag;
        return int.Parse(word, CultureInfo.InvariantCulture);
    }
}
