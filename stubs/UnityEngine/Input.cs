// Part of the stand-in for the Unity engine: input set by the host, the screen size and the game clock.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Menu = 319
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        // Pixels, origin at the bottom left.
        public static Vector3 mousePosition { get { return Engine.mousePosition; } }

        public static bool GetMouseButton(int button) { return Engine.mouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return Engine.mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return Engine.mouseUp[button]; }
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }

        /// <summary>
        /// Always 0 here, so touch input never arrives; Unity reports live touches on touch
        /// devices.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Applies at once and ignores fullscreen; Unity switches resolution only after the
            // current frame.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        public static float deltaTime { get { return Engine.DeltaTime; } }
        public static float time { get { return (float)Engine.time; } }
        public static int frameCount { get { return Engine.frameCount; } }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }
}
