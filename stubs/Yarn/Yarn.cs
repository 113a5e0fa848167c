// Stand-in for Yarn Spinner for Unity (Yarn.Unity): a plain stand-in so that the game's scripts run
// here. A runner holds its script text and runs a node: each text line is printed through the line
// provider and shown for one frame, each <<command>> calls its handler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Yarn.Unity
{
    /// <summary>A language code and that language's line table; a line missing from it passes unchanged.</summary>
    public class LineProviderBehaviour : MonoBehaviour
    {
        public string textLanguageCode;
        public Dictionary<string, string> lines = new Dictionary<string, string>();

        internal string Localize(string line)
        {
            return lines.TryGetValue(line, out string text) ? text : line;
        }
    }

    public class DialogueRunner : MonoBehaviour
    {
        /// <summary>Nodes of "title: NAME", "---", lines, "===".</summary>
        public string yarnScript;
        public LineProviderBehaviour lineProvider;
        readonly Dictionary<string, Action> commands = new Dictionary<string, Action>();

        public void AddCommandHandler(string commandName, Action handler)
        {
            commands[commandName] = handler;
        }

        public void StartDialogue(string startNode)
        {
            string[] body = yarnScript.Split("===")
                .Select(n => n.Split("---"))
                .FirstOrDefault(n => n.Length == 2 && n[0].Split('\n').Any(l => l.Trim() == "title: " + startNode))?[1].Split('\n');
            if (body == null)
            {
                Debug.LogError("No node named " + startNode + " has been loaded.");
                return;
            }
            StartCoroutine(RunLines(body));
        }

        IEnumerator RunLines(string[] body)
        {
            foreach (string raw in body)
            {
                string line = raw.Trim();
                if (line.StartsWith("<<") && line.EndsWith(">>"))
                {
                    string command = line.Substring(2, line.Length - 4).Trim().Split(' ')[0];
                    if (commands.TryGetValue(command, out Action handler))
                    {
                        handler();
                    }
                    else
                    {
                        Debug.LogError("No Command <<" + command + ">> was found.");
                    }
                }
                else if (line.Length > 0 && !line.StartsWith("//"))
                {
                    Debug.Log(lineProvider ? lineProvider.Localize(line) : line);
                    yield return null;
                }
            }
        }
    }
}
