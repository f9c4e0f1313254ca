// Does the Unity player's part: builds the main scene (or, with "editor", the room editor scene)
// from the scripts' own classes, runs it frame by frame on the stand-in engine, reads typed
// commands from standard input and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace example
{
    /// <summary>
    /// Sets up the physics layer rules, builds one of two scenes from plain GameObjects whose
    /// script fields are filled in here, steps the engine once and prints the state. It then reads
    /// one command per input line until "quit" or the end of input. Run dispatches each command on
    /// its first word: stepping frames, feeding Input, setting a scrollbar or input field, or
    /// invoking a method by reflection through Call and Convert. Objects are looked up by name or
    /// tag, so commands and PrintScreen use the names given in the builders. Any exception a
    /// command throws is printed after "! " and the loop goes on.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// These layers appear only in the collision rules below; nothing else in this class puts
        /// objects on them.
        /// </summary>
        const int c_guideLayer = 8, c_starLayer = 9, c_playerLayer = 10;

        public static void Main(string[] args)
        {
            // Both the current thread and threads made later use the invariant culture, so
            // float.Parse reads "0.5" as a half and printed vectors use dots on any machine
            // locale.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // The project's physics settings: the guide runner meets neither the player nor stars.
            Physics2D.IgnoreLayerCollision(c_guideLayer, c_playerLayer);
            Physics2D.IgnoreLayerCollision(c_guideLayer, c_starLayer);

            // Only an exact first argument "editor" picks the editor scene; any other argument, or
            // none, builds the main scene.
            bool editor = args.Length > 0 && args[0] == "editor";
            // The rig is built first because BuildEditorScene takes the rig and its Camera for the
            // cursor.
            GameObject rig = BuildCameraRig(editor);
            if (editor) BuildEditorScene(rig);
            else BuildMainScene();

            // One frame runs before the first print, so every script has had Start and its first
            // callbacks, and the screen opens with "== time 0.02".
            Engine.Step();
            PrintScreen();
            string line;
            // ReadLine gives null at the end of input, which ends the loop the same way "quit"
            // does.
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped, so a command script can carry
                // notes.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                // A failing command, such as "frames" with no count or a name that is not live,
                // prints its message, and the next line is still read.
                try
                {
                    Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
            // Reached after "quit" or the end of input; OnApplicationQuit goes out to the scripts
            // before Main returns.
            Engine.Quit();
        }

        /// <summary>The room editor's rig has no background spawner: nothing there sets up the layers.</summary>
        static GameObject BuildCameraRig(bool editor)
        {
            // PrintScreen finds the camera through this tag, so the rig needs it in both scenes.
            var rig = new GameObject("CameraRig") { tag = "MainCamera" };
            rig.AddComponent<Rigidbody>();
            var controller = rig.AddComponent<player.CameraController>();
            // The Camera sits on a child of the rig; the controller's field points to it directly,
            // and BuildEditorScene finds the same component through GetComponentInChildren.
            controller.camera = Child(rig, "Camera").AddComponent<Camera>();
            Child(rig, "Light").AddComponent<Light>();
            // The editor rig stops here, without the background spawner child.
            if (editor) return rig;
            GameObject spawner = Child(rig, "BackgroundSpawner");
            // A child's localPosition is relative to its parent, so the spawner keeps this offset
            // as the rig moves.
            spawner.transform.localPosition = new Vector3(30, 0, 30);
            spawner.AddComponent<floor.BackgroundSpawner>();
            return rig;
        }

        static void BuildMainScene()
        {
            var music = new GameObject("Music");
            // MusicSource gets both sources; PrintScreen names them Music#0 and Music#1 by their
            // index among the object's AudioSources.
            AudioSource first = music.AddComponent<AudioSource>(), second = music.AddComponent<AudioSource>();
            var musicSource = music.AddComponent<sound.MusicSource>();
            musicSource.activeAudioSource = first;
            musicSource.inactiveAudioSource = second;

            var sfx = new GameObject("Sfx");
            // Four sources sit on the same object as SfxSource and are not assigned to any field
            // here; they print as Sfx#0 to Sfx#3.
            for (int i = 0; i < 4; i++) sfx.AddComponent<AudioSource>();
            sfx.AddComponent<sound.SfxSource>();

            var scoreUi = new GameObject("ScoreUi");
            var scores = scoreUi.AddComponent<ui.ScoreUIController>();
            // Each score text is its own child, so PrintScreen lists it as ScoreFloor or
            // ScoreOverall.
            scores.scoreFloor = Child(scoreUi, "ScoreFloor").AddComponent<GUIText>();
            scores.scoreOverall = Child(scoreUi, "ScoreOverall").AddComponent<GUIText>();

            var lives = new GameObject("Lives");
            lives.AddComponent<GUIText>();
            // The life text is on the controller's own object, not on a child.
            lives.AddComponent<ui.LifeUIController>();

            // Made last, so the listeners have registered when GameStarter starts.
            var controller = new GameObject("GameController") { tag = "GameController" };
            // The engine visits an object's components in the order they were added, so these
            // three get Start and each callback in this order.
            controller.AddComponent<core.InputReceiver>();
            controller.AddComponent<core.GameEndingDetector>();
            controller.AddComponent<core.GameStarter>();
        }

        static void BuildEditorScene(GameObject rig)
        {
            // The editor scene has an InputReceiver under the GameController tag, but no
            // GameEndingDetector or GameStarter.
            new GameObject("GameController") { tag = "GameController" }.AddComponent<core.InputReceiver>();
            var cursorObject = new GameObject("Cursor");
            cursorObject.AddComponent<BoxCollider2D>();
            // Under Unity's rules a kinematic body is not moved by forces or collisions, only by
            // code.
            cursorObject.AddComponent<Rigidbody2D>().isKinematic = true;
            var cursor = cursorObject.AddComponent<editor.Cursor>();
            // Finds the Camera child that BuildCameraRig added.
            cursor.mainCamera = rig.GetComponentInChildren<Camera>();
            cursor.mainCameraObject = rig;
            cursor.shouldClampToGrid = true;
            // The four output texts are children of the cursor and print under the names Type,
            // Difficulty, Entrance and Exit.
            cursor.currentTypeOutputText = Child(cursorObject, "Type").AddComponent<GUIText>();
            cursor.currentDifficultyOutputText = Child(cursorObject, "Difficulty").AddComponent<GUIText>();
            cursor.entranceOutputText = Child(cursorObject, "Entrance").AddComponent<GUIText>();
            cursor.exitOutputText = Child(cursorObject, "Exit").AddComponent<GUIText>();
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            // Parenting makes the child move with its parent and show up in
            // GetComponentInChildren; it is also destroyed with the parent, because DestroyTree
            // walks children.
            child.transform.parent = parent.transform;
            return child;
        }

        static void Run(string line)
        {
            // Empty entries are dropped, so extra spaces between words do no harm; the line is
            // already trimmed and not empty, so words[0] exists.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Everything after the command word, with inner spaces kept for names that contain
            // spaces: "hold Mouse X" gives rest "Mouse X".
            string rest = line.Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "frames":
                    // "frames 50" runs 50 steps, one simulated second at 0.02 s each; a count of
                    // zero or less runs none but still prints.
                    for (int i = int.Parse(words[1]); i > 0; i--) Engine.Step();
                    PrintScreen();
                    break;
                case "show":
                    PrintScreen();
                    break;
                case "hold":
                case "release":
                    // hold defaults to 1 and release to 0. A last word that parses as a number
                    // replaces the default, but only when there are at least three words: "hold
                    // Horizontal -1" sets Horizontal to -1, "hold Mouse X" sets Mouse X to 1, and
                    // "hold Axis 2" sets Axis to 2, not Axis 2 to 1.
                    float value = words[0] == "release" ? 0 : 1;
                    if (words.Length > 2 && float.TryParse(words[words.Length - 1], out float given))
                    {
                        value = given;
                        // Cuts the number off rest so the axis name is what is left: "Horizontal
                        // -1" becomes "Horizontal".
                        rest = rest.Substring(0, rest.LastIndexOf(' '));
                    }
                    Input.SetAxis(rest, value);
                    Console.WriteLine("axis " + rest + " = " + value);
                    break;
                case "key":
                    // The word is the key name that Input.GetKeyDown compares, such as "z" or
                    // "[+]"; the key is down only during the next Step.
                    Input.PressKey(words[1]);
                    Console.WriteLine("key " + words[1] + " down on the next frame");
                    break;
                case "mouse":
                    // Screen pixels, which the camera maps from 800x600 onto the view around it.
                    Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                    Console.WriteLine("mouse at " + Input.mousePosition);
                    break;
                case "button":
                    // Any third word other than "down" releases the button; the index must be 0, 1
                    // or 2.
                    Input.SetMouseButton(int.Parse(words[1]), words[2] == "down");
                    Console.WriteLine("mouse button " + words[1] + " " + words[2]);
                    break;
                case "set":
                    // The value is whatever follows the object name, spaces kept: "set RoomName
                    // Big Hall" puts "Big Hall" into RoomName.
                    Set(words[1], rest.Substring(words[1].Length).Trim());
                    break;
                case "call":
                    // The arguments are the remaining single words, so none of them can hold a
                    // space.
                    Call(words[1], words[2], words.Skip(3).ToArray());
                    break;
                default:
                    Console.WriteLine("! unknown command " + words[0]);
                    break;
            }
        }

        /// <summary>As a user drags a scrollbar or types into a field.</summary>
        static void Set(string objectName, string value)
        {
            // A missing object throws from Find before either component is looked up.
            GameObject go = Find(objectName);
            Scrollbar scrollbar = go.GetComponent<Scrollbar>();
            InputField field = go.GetComponent<InputField>();
            // A scrollbar wins when an object has both; a value that is not a number throws and
            // sets nothing.
            if (scrollbar != null) scrollbar.value = float.Parse(value);
            else if (field != null) field.text = value;
            else throw new ArgumentException(objectName + " is neither a scrollbar nor an input field");
            Console.WriteLine(objectName + " = " + value);
        }

        /// <summary>Calls a handler on the live component of that type, as Unity's event would.</summary>
        static void Call(string typeName, string methodName, string[] args)
        {
            // Assembly.GetType needs the namespace-qualified name, such as editor.Cursor; the
            // first loaded assembly that knows it is used.
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
                ?? throw new ArgumentException("no type " + typeName);
            // Takes the first live object in creation order that has such a component; LiveObjects
            // skips inactive and destroyed objects.
            object target = Engine.LiveObjects().Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null)
                ?? throw new ArgumentException("no live " + typeName);
            // Takes the first public method reflection lists with this name and at least as many
            // parameters as words given; First throws when none fits.
            MethodInfo method = type.GetMethods().First(m => m.Name == methodName && m.GetParameters().Length >= args.Length);
            ParameterInfo[] parameters = method.GetParameters();
            // Words are converted in parameter order, and parameters beyond them take
            // ParameterInfo.DefaultValue: for Foo(int a, bool b = true) with the single word "3",
            // the values are 3 and true.
            object[] values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            method.Invoke(target, values);
            Console.WriteLine("called " + typeName + "." + methodName + " " + string.Join(" ", args));
        }

        static object Convert(string arg, Type type)
        {
            // The word null gives null for any parameter type, before any parsing.
            if (arg == "null") return null;
            // A Nullable type parses as its underlying type, so an int? parameter takes "3".
            Type plain = Nullable.GetUnderlyingType(type) ?? type;
            if (plain == typeof(bool)) return bool.Parse(arg);
            // Numbers go through double and then Convert.ChangeType, which rounds half to even for
            // integer targets: "2.7" gives 3 and "2.5" gives 2.
            if (plain.IsPrimitive) return System.Convert.ChangeType(double.Parse(arg), plain);
            // Any other type is read as the name of a live object: the object itself for a
            // GameObject parameter, otherwise its component of that type, which is null if it has
            // none.
            GameObject go = Find(arg);
            return type == typeof(GameObject) ? (object)go : go.GetComponent(type);
        }

        static GameObject Find(string name)
        {
            // Turns a missing object into an ArgumentException that names it, which Main prints.
            return GameObject.Find(name) ?? throw new ArgumentException("no live object " + name);
        }

        static void PrintScreen()
        {
            Console.WriteLine("== time " + Time.time.ToString("0.00"));
            // Live objects come in creation order, so the printout follows the order of the
            // builders above and of later spawns.
            foreach (GameObject go in Engine.LiveObjects())
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    // Only GUIText, UI Text and InputField give a text; any other component gives
                    // null and prints no text line.
                    string words = c is GUIText ? ((GUIText)c).text : c is Text ? ((Text)c).text
                                 : c is InputField ? ((InputField)c).text : null;
                    // Newlines become " | " so each text stays on one output line; an empty text
                    // still prints.
                    if (words != null) Console.WriteLine("text " + go.name + ": " + words.Replace("\n", " | ") + Alpha(go));
                    if (c is Image) Console.WriteLine("image " + go.name + ": " + (((Image)c).sprite == null ? "none" : ((Image)c).sprite.name));
                    if (c is AudioSource)
                    {
                        var a = (AudioSource)c;
                        // The #index is the source's place among the object's AudioSources,
                        // counted from 0.
                        Console.WriteLine(string.Format("audio {0}#{1}: {2} {3} volume {4:0.00} pitch {5:0.00}", go.name,
                            Array.IndexOf(go.GetComponents<AudioSource>(), a), a.clip == null ? "none" : a.clip.name,
                            a.isPlaying ? "playing" : "stopped", a.volume, a.pitch));
                    }
                }
            }
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            Console.WriteLine("player " + (player == null ? "none" : player.transform.position + " velocity " + player.rigidbody2D.velocity));
            // State reads 0 until something sets it; "frozen" means the Animator is disabled.
            var state = player == null ? null : player.GetComponentInChildren<core.AnimatorState>();
            if (state != null)
            {
                Animator animator = state.animator;
                Console.WriteLine("animator State " + animator.GetInteger("State") + (animator.enabled ? " enabled" : " frozen"));
            }
            // global:: is needed because the local variable player above hides the player
            // namespace in this method. Each death effect prints its first child's position, so
            // such an object must have a child.
            foreach (GameObject effect in Engine.LiveObjects().Where(g => g.GetComponent<global::player.IAnimatePlayerDeath>() != null))
                Console.WriteLine("death " + effect.name + " " + effect.transform.GetChild(0).position);
            GameObject[] stars = GameObject.FindGameObjectsWithTag("Star");
            if (stars.Length > 0) Console.WriteLine("stars " + string.Join(" ", stars.Select(g => g.transform.position)));
            var guide = UnityEngine.Object.FindObjectOfType<global::player.PlayerInputGetterNoDelay>();
            if (guide != null) Console.WriteLine("guide " + guide.transform.position);
            Console.WriteLine("camera " + GameObject.FindGameObjectWithTag("MainCamera").transform.position);
            // Cursor exists only in the editor scene; Blocks is looked up by name in either scene.
            GameObject cursor = GameObject.Find("Cursor"), blocks = GameObject.Find("Blocks");
            if (cursor != null) Console.WriteLine("cursor " + cursor.transform.position);
            // Skip(1) leaves out the Transform of Blocks itself, which GetComponentsInChildren
            // lists first, so only the objects under it print.
            if (blocks != null)
                foreach (Transform block in blocks.GetComponentsInChildren<Transform>().Skip(1))
                    Console.WriteLine("block " + block.tag + " " + block.position + " scale " + block.localScale);
            // Both rigs carry a Light child, which this finds unless another Light comes first.
            Console.WriteLine("light " + UnityEngine.Object.FindObjectOfType<Light>().intensity.ToString("0.00"));
            // Each room prints as name@x, with x rounded to a whole unit.
            Console.WriteLine("rooms " + string.Join(" ", GameObject.FindGameObjectsWithTag("Room")
                .Select(r => r.name + "@" + r.transform.position.x.ToString("0"))));
            // Background tiles are parented objects whose tag starts with Background. Their
            // distinct parents count as layers, and each layer's x prints to two decimals, so five
            // tiles under two parents print "5 tiles" and two layer positions.
            GameObject[] tiles = Engine.LiveObjects().Where(g => g.tag.StartsWith("Background") && g.transform.parent != null).ToArray();
            if (tiles.Length > 0)
                Console.WriteLine("backgrounds " + tiles.Length + " tiles, rightmost at "
                    + tiles.Max(t => t.transform.position.x).ToString("0.0") + ", layers at "
                    + string.Join(" ", tiles.Select(t => t.transform.parent).Distinct().Select(p => p.position.x.ToString("0.00"))));
        }

        /// <summary>The alpha of the canvas groups and canvas renderer a text is drawn under.</summary>
        static string Alpha(GameObject go)
        {
            // Multiplies the CanvasGroup and CanvasRenderer alphas of the object and of every
            // ancestor up to the root: a parent group at 0.5 over a renderer at 0.4 gives 0.20,
            // printed as " (alpha 0.20)".
            float alpha = 1;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
                CanvasRenderer renderer = t.gameObject.GetComponent<CanvasRenderer>();
                if (group != null) alpha *= group.alpha;
                if (renderer != null) alpha *= renderer.GetAlpha();
            }
            // Text at alpha 1 or more gets no suffix.
            return alpha < 1 ? " (alpha " + alpha.ToString("0.00") + ")" : "";
        }
    }
}
