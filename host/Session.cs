using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Common;
using Common.Query;
using Common.Signal;
using Game;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// One run of the game: starts the first scene, then reads the player's input lines, runs the frames
    /// they ask for and prints what they ask to see. Tests drive it with a script of the same lines.
    /// </summary>
    public sealed class Session
    {
        /// <summary>
        /// The real seconds of one frame.
        /// </summary>
        public const float FRAME = 1f / 30f;

        /// <summary>
        /// The input lines, for help.
        /// </summary>
        public const string HELP =
            "wait SECONDS        let time run\n" +
            "frames N            run N frames\n" +
            "key KEY             press and release a key (Escape, Q, Alpha1, W, ...)\n" +
            "tile X Y            move the pointer onto the tile at column X, row Y\n" +
            "click [NAME]        click the left button where the pointer is, or the UI object named (or labelled) NAME (NAME#N: the N-th)\n" +
            "rclick              click the right button where the pointer is\n" +
            "drag X1 Y1 X2 Y2    press on one tile, move to the other, release\n" +
            "type NAME TEXT      type TEXT into the text box NAME (or move the slider NAME to the value TEXT)\n" +
            "signal NAME         dispatch the named game signal, as a button wired to it would\n" +
            "show                print the screen\n" +
            "map [X Y W H]       print the tiles the camera sees, or the map from column X, row Y, W tiles wide, H high\n" +
            "seed N              restart the random numbers from N (to replay a game exactly)\n" +
            "quit                end the game";

        private readonly TextReader input;
        private readonly TextWriter output;
        private bool quit;

        /// <summary>
        /// A session reading input lines from input and printing to output.
        /// </summary>
        public Session(TextReader input, TextWriter output)
        {
            this.input = input;
            this.output = output;
        }

        /// <summary>
        /// Plays a whole script of input lines and returns what was printed (for tests).
        /// </summary>
        public static string Play(string script)
        {
            StringWriter output = new StringWriter();
            new Session(new StringReader(script), output).Run();
            return output.ToString();
        }

        /// <summary>
        /// Starts the game and plays the input lines until quit or the end of input.
        /// </summary>
        public int Run()
        {
            Start();
            string line;
            while (!quit && (line = input.ReadLine()) != null)
            {
                output.WriteLine("> " + line);
                Do(line.Trim());
            }
            End();
            return 0;
        }

        /// <summary>
        /// Ends the game: the characters first (the pool holding them, and the students), while the managers
        /// they leave on destroy still stand, then every other object.
        /// </summary>
        public static void End()
        {
            try
            {
                foreach (Student student in QuerySystem.Query<ListDictionary<int, Student>>("GetAllStudents").Values)
                {
                    UnityEngine.Object.DestroyImmediate(student.gameObject);
                }
            }
            catch (Exception)
            {
                // No school yet.
            }
            UnityEngine.Object.DestroyImmediate(GameObject.Find("Pool"));
            EngineStandIn.Reset();
        }

        /// <summary>
        /// Builds and loads the first scene, as the engine's player does on start, and runs one frame.
        /// </summary>
        public void Start()
        {
            EngineStandIn.Reset();
            SceneBuilder.AllRoots.Clear();
            InspectorCall.EDITS.Clear();
            Scenes.Register();
            SceneManager.LoadScene(Scenes.MAIN);
            EngineStandIn.Frame(FRAME);
            if (SceneBuilder.Missing.Count > 0)
            {
                Console.Error.WriteLine("Not in this build: " + string.Join(", ", SceneBuilder.Missing));
            }
            output.WriteLine("Started. Type 'help' for the input lines.");
        }

        /// <summary>
        /// Does one input line.
        /// </summary>
        public void Do(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            try
            {
                Do(words[0].ToLowerInvariant(), words, line);
            }
            catch (Exception exception)
            {
                Exception cause = exception is TargetInvocationException ? exception.InnerException : exception;
                output.WriteLine("error: " + cause.Message);
                Console.Error.WriteLine(cause);
            }
            if (EngineStandIn.QuitRequested)
            {
                quit = true;
            }
        }

        private void Do(string command, string[] words, string line)
        {
            switch (command)
            {
                case "wait":
                    RunFrames((int)Math.Ceiling(Number(words, 1) / FRAME));
                    break;
                case "frames":
                    RunFrames((int)Number(words, 1));
                    break;
                case "key":
                    Pointer.Key(Key(words[1]));
                    break;
                case "tile":
                    Pointer.MoveToTile((int)Number(words, 1), (int)Number(words, 2));
                    EngineStandIn.Frame(FRAME);
                    break;
                case "click":
                    if (words.Length > 1)
                    {
                        EngineStandIn.Click(Pointer.FindUi(line.Substring(line.IndexOf(' ') + 1).Trim()));
                        EngineStandIn.Frame(FRAME);
                    }
                    else
                    {
                        Pointer.Press(0);
                    }
                    break;
                case "rclick":
                    Pointer.Press(1);
                    break;
                case "drag":
                    Pointer.Drag((int)Number(words, 1), (int)Number(words, 2), (int)Number(words, 3), (int)Number(words, 4));
                    break;
                case "type":
                    Pointer.Type(words[1], line.Substring(line.IndexOf(words[1], line.IndexOf(' ')) + words[1].Length).Trim());
                    EngineStandIn.Frame(FRAME);
                    break;
                case "signal":
                    GameSignals.GetSignal(words[1]).Dispatch();
                    EngineStandIn.Frame(FRAME);
                    break;
                case "show":
                    ScreenPrinter.Print(output);
                    break;
                case "map":
                    if (words.Length > 4)
                    {
                        MapPrinter.Print(output, (int)Number(words, 1), (int)Number(words, 2), (int)Number(words, 3), (int)Number(words, 4));
                    }
                    else
                    {
                        MapPrinter.Print(output);
                    }
                    break;
                case "seed":
                    UnityEngine.Random.InitState((int)Number(words, 1));
                    break;
                case "help":
                    output.WriteLine(HELP);
                    break;
                case "quit":
                    quit = true;
                    break;
                default:
                    output.WriteLine("unknown input; type 'help'");
                    break;
            }
        }

        private static void RunFrames(int count)
        {
            EngineStandIn.RunFrames(count, FRAME);
        }

        private static float Number(string[] words, int index)
        {
            return float.Parse(words[index], CultureInfo.InvariantCulture);
        }

        private static KeyCode Key(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0]))
            {
                name = "Alpha" + name;
            }
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }
    }
}
