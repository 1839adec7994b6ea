// Stand-in for the Unity engine: the host side (frame loop, pointer, resources, restart), used by the example, never by the game.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;
        static double fixedTime;

        // Starts, fixed steps (FixedUpdate + physics), Update, coroutines, destroys, then the pointer's down/up flags clear.
        public static void Step()
        {
            Runtime.inFrame = true;
            Runtime.frame++;
            double dt = FrameTime * Time.timeScale;
            Time.now += dt;
            Time.deltaTime = (float)dt;
            Runtime.RunStarts();
            for (fixedTime += dt; fixedTime >= 0.02 - 1e-9; fixedTime -= 0.02)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Runtime.Broadcast("FixedUpdate");
                Physics2D.Simulate();
            }
            Time.deltaTime = (float)dt;
            Runtime.Broadcast("Update");
            Runtime.ResumeCoroutines();
            Runtime.FlushDestroys();
            Array.Clear(Input.down);
            Array.Clear(Input.up);
            Runtime.inFrame = false;
        }

        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < n; i++) Step();
        }

        public static void SetPointer(Vector2 screenPosition) => Input.pointer = screenPosition;
        public static void PointerDown(int button) { Input.held[button] = true; Input.down[button] = true; }
        public static void PointerUp(int button) { Input.held[button] = false; Input.up[button] = true; }
        public static bool PointerOverUI { get; set; }

        public static void RegisterResource(string path, Object asset) => Resources.assets[path] = asset;
        public static IEnumerable<GameObject> GameObjects => Runtime.objects.ToArray();

        // A restart of the app: every object goes (OnDestroy only), and all engine state starts over.
        public static void Reset()
        {
            Runtime.Clear();
            Resources.assets.Clear();
            Array.Clear(Input.held); Array.Clear(Input.down); Array.Clear(Input.up);
            Input.pointer = Vector2.zero;
            PointerOverUI = false;
            Time.timeScale = 1;
            Time.now = 0;
            fixedTime = 0;
            PlayerPrefs.data = null;
            Physics2D.Reset();
            EventSystems.EventSystem.current = null;
        }
    }
}
