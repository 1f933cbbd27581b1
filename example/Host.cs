// The host's part: it plays the engine's player for the game's scene on top of the engine
// stand-in (stubs/UnityEngine). It loads the scene with blank placeholder assets, runs frames with
// the user's input and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using AimTraining;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Creates the scene's one object, with TrainingBootstrap and its nine serialized fields filled
    /// by blank placeholders, as the scene file would.
    /// </summary>
    public static GameObject LoadScene()
    {
        // Adding TrainingBootstrap runs its Awake at once, before the fields below are set. The
        // fields are in place by its Start, which the first Engine.RunFrame calls.
        var scene = new GameObject("Aim Training", typeof(TrainingBootstrap));
        var bootstrap = scene.GetComponent<TrainingBootstrap>();
        // Sets a private instance field by name through reflection. A misspelled name makes
        // GetField return null, and the SetValue call then throws NullReferenceException.
        void Assign(string field, object value) => typeof(TrainingBootstrap)
            .GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(bootstrap, value);
        // 4410 samples at 44100 Hz on one channel make a silent clip one tenth of a second long.
        Assign("suppressedUspClip", AudioClip.Create("Suppressed USP", 4410, 1, 44100, false));
        Assign("indoorSurface", new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = "Indoor surface" });
        Assign("desertSkybox", new Material(Shader.Find("Skybox/Panoramic")) { name = "Desert panorama" });
        Assign("rainforestSkybox", new Material(Shader.Find("Skybox/Panoramic")) { name = "Rainforest panorama" });
        Assign("surfaceMaterialTemplate", new Material(Shader.Find("Standard")) { name = "Training surface" });
        Assign("emissionMaterialTemplate", new Material(Shader.Find("Standard")) { name = "Training emission" });
        Assign("chineseFont", new Font("Noto Sans CJK SC"));
        Assign("japaneseFont", new Font("Noto Sans CJK JP"));
        Assign("koreanFont", new Font("Noto Sans CJK KR"));
        return scene;
    }

    /// <summary>Runs one command; false once the scene is gone.</summary>
    public static bool Run(string line)
    {
        // Runs of spaces count as one separator, so an empty or blank line gives no words and
        // falls through to the usage line.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing argument throws IndexOutOfRangeException and a bad number throws
        // FormatException. Both are caught below, so the command prints the usage line instead.
        float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
        try
        {
            switch (words.FirstOrDefault())
            {
                case "wait":
                    // Turns seconds into 60 fps frames and always runs at least one: wait 0.5 runs
                    // 30 frames, while wait 0 or a negative time runs one.
                    for (int frame = Math.Max(1, (int)Math.Round(Number(1) / Engine.FrameTime)); frame > 0; frame--) Engine.RunFrame();
                    return true;
                case "click":
                    // The click is a screen pixel with y growing downward, and the frame carries
                    // no mouse movement.
                    Engine.RunFrame(click: new Vector2(Number(1), Number(2)));
                    return true;
                case "move":
                    // The two numbers are the mouse movement of a single frame.
                    Engine.RunFrame(new Vector2(Number(1), Number(2)));
                    return true;
                // Matches only a single key name that parses, ignoring case, to a KeyCode other
                // than None. Any other key command drops out of the switch to the usage line.
                case "key" when words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key) && key != KeyCode.None:
                    Engine.RunFrame(key: key);
                    return true;
                case "type":
                    // Reads the raw line rather than the split words, so inner spaces are typed
                    // too. Each character gets a frame of its own, and a bare "type" runs none.
                    foreach (char character in line.TrimStart().Substring(4).TrimStart()) Engine.RunFrame(character: character);
                    return true;
                case "quit":
                    // Returning false tells the caller's loop to stop reading commands.
                    Engine.Quit();
                    return false;
            }
        }
        catch (Exception error) when (error is FormatException || error is IndexOutOfRangeException)
        {
        }
        // Reached for an unknown command, a failed key guard or a caught parse error.
        Console.WriteLine("commands: wait S | click X Y | move DX DY | key escape|return|backspace | type TEXT | quit");
        return true;
    }

    /// <summary>The yaw and pitch, in degrees, of a direction, as the aim script turns the camera.</summary>
    public static Vector2 Angles(Vector3 direction) => new Vector2(
        MathF.Atan2(direction.x, direction.z) * Mathf.Rad2Deg,
        -MathF.Atan2(direction.y, MathF.Sqrt(direction.x * direction.x + direction.z * direction.z)) * Mathf.Rad2Deg);

    /// <summary>The turn, in degrees, from the centre of the view to a point.</summary>
    public static Vector2 Offset(Camera camera, Vector3 point)
    {
        Vector2 view = Angles(camera.transform.forward);
        Vector2 target = Angles(point - camera.transform.position);
        // The yaw difference is wrapped into the range from -180 to 180: a target at yaw 170 seen
        // from -170 gives (340 + 540) % 360 - 180 = -20. Pitch needs no wrap, since both pitches
        // lie within ±90.
        return new Vector2((target.x - view.x + 540f) % 360f - 180f, target.y - view.y);
    }

    public static string Screen()
    {
        var text = new StringBuilder();
        // Rounds to three places and drops trailing zeros, so 1.23456 shows as 1.235. Adding 0.0
        // turns a negative zero into 0, so it never prints as -0.
        string Show(float value) => (Math.Round(value, 3) + 0.0).ToString("0.###", CultureInfo.InvariantCulture);
        // Each GUI record of the last frame becomes one line, with newlines escaped. The font
        // appears only when one is set, and the colour only when it is not white.
        foreach (GuiRecord drawn in Engine.Drawn)
            text.AppendLine($"{drawn.Kind} [{Show(drawn.Rect.x)},{Show(drawn.Rect.y)},{Show(drawn.Rect.width)},{Show(drawn.Rect.height)}] " +
                $"\"{drawn.Text.Replace("\n", "\\n")}\"" + (drawn.Font == null ? "" : $" font={drawn.Font}") +
                (drawn.Color == Color.white ? "" : $" color={drawn.Color}"));
        text.AppendLine($"cursor: {Cursor.lockState}");
        Camera camera = Camera.main;
        if (camera != null)
        {
            Vector2 view = Angles(camera.transform.forward);
            text.AppendLine($"camera: yaw {Show(view.x)} pitch {Show(view.y)}, clear {camera.clearFlags}, background {camera.backgroundColor}");
        }
        text.AppendLine($"fog: {(RenderSettings.fog ? "on" : "off")} {RenderSettings.fogMode} {RenderSettings.fogColor} density {Show(RenderSettings.fogDensity)}" +
            $"; skybox {RenderSettings.skybox?.name ?? "none"}; sun {(RenderSettings.sun == null ? "none" : RenderSettings.sun.color.ToString())}");
        text.AppendLine("sounds: " + (Engine.Sounds.Count == 0 ? "none" : string.Join(", ", Engine.Sounds)));
        // Clearing here means each screen lists only the sounds played since the previous screen.
        Engine.Sounds.Clear();
        if (camera == null) return text.ToString();
        // The aim script turns the camera by 0.12 degrees a unit of movement, times the sensitivity.
        float degrees = 0.12f * (UnityEngine.Object.FindObjectsByType<TrainingSettings>(FindObjectsSortMode.None).FirstOrDefault()?.MouseSensitivity ?? 1f);
        // Lists colliders on active objects that are enabled and lie in front of the camera plane,
        // found by a positive dot product with the camera's forward vector.
        foreach (Collider collider in UnityEngine.Object.FindObjectsByType<Collider>(FindObjectsSortMode.None))
        {
            Vector3 position = collider.transform.position, away = position - camera.transform.position;
            Vector3 forward = camera.transform.forward;
            if (!collider.enabled || away.x * forward.x + away.y * forward.y + away.z * forward.z <= 0f) continue;
            Vector2 offset = Offset(camera, position);
            // The move numbers are the mouse movement that would centre the collider: with
            // sensitivity 1, a yaw offset of 6 degrees gives 6 / 0.12 = 50. The pitch is negated
            // because an upward target has a negative pitch offset, so it shows as a positive
            // second number.
            text.AppendLine($"in view: {collider.gameObject.name} yaw {Show(offset.x)} pitch {Show(offset.y)} (move {Show(offset.x / degrees)} {Show(-offset.y / degrees)})");
        }
        return text.ToString();
    }
}
