using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Starts the game at "Splash" and reads commands, one a line, until the input ends:
/// click PATH, pick PATH VALUE, wait SECONDS, show. A path is the '/'-separated names of an active
/// object; "(Clone)" may be left out of a name.
/// </summary>
public static class Program
{
    private const float FRAME = 0.05f;

    public static void Main(string[] args)
    {
        Scenes.Start();
        Host.Step(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("error: " + e);
            }
        }
        // The engine writes PlayerPrefs to disk when the player quits.
        PlayerPrefs.Save();
    }

    public static void Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        Console.WriteLine("> " + line.Trim());
        switch (words[0])
        {
            case "click":
                Find(words[1])?.SendMessage("OnClick");
                Host.Step(0);
                break;
            case "pick":
                Find(words[1]).GetComponent<UIPopupList>().value = words[2];
                Host.Step(0);
                break;
            case "wait":
                for (float left = float.Parse(words[1], CultureInfo.InvariantCulture); left > 0; left -= FRAME)
                {
                    Host.Step(FRAME);
                }
                break;
            case "show":
                foreach (GameObject root in Host.Roots)
                {
                    Show(root, root.name);
                }
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>The newest active object at the path, as it is the one on top.</summary>
    private static GameObject Find(string path)
    {
        GameObject found = null;
        foreach (GameObject root in Host.Roots)
        {
            found = Find(root, path.Split('/'), 0) ?? found;
        }
        if (found == null)
        {
            Console.WriteLine("nothing active at " + path);
        }
        return found;
    }

    private static GameObject Find(GameObject go, string[] names, int index)
    {
        if (!go.activeInHierarchy || (go.name != names[index] && go.name != names[index] + "(Clone)"))
        {
            return null;
        }
        if (index == names.Length - 1)
        {
            return go;
        }
        GameObject found = null;
        foreach (Transform child in go.transform)
        {
            found = Find(child.gameObject, names, index + 1) ?? found;
        }
        return found;
    }

    /// <summary>Each active label's text and sprite's name, with its path and a colour other than white.</summary>
    private static void Show(GameObject go, string path)
    {
        if (!go.activeInHierarchy)
        {
            return;
        }
        foreach (UILabel label in go.GetComponents<UILabel>())
        {
            if (label.text.Length > 0)
            {
                Console.WriteLine(path + ": \"" + label.text + "\"" + Colour(label.color));
            }
        }
        foreach (UISprite sprite in go.GetComponents<UISprite>())
        {
            if (sprite.spriteName.Length > 0)
            {
                Console.WriteLine(path + ": [" + sprite.spriteName + "]" + (sprite.fillAmount < 1 ? " filled " + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : ""));
            }
        }
        foreach (Camera camera in go.GetComponents<Camera>())
        {
            Console.WriteLine(path + ": camera at " + camera.transform.position);
        }
        foreach (Transform child in go.transform)
        {
            Show(child.gameObject, path + "/" + child.gameObject.name);
        }
    }

    private static string Colour(Color c)
    {
        if (c.r == 1 && c.g == 1 && c.b == 1)
        {
            return "";
        }
        return string.Format(" #{0:X2}{1:X2}{2:X2}", (int)Math.Round(c.r * 255), (int)Math.Round(c.g * 255), (int)Math.Round(c.b * 255));
    }
}
