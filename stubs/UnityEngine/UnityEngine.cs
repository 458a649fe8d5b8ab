// A stand-in for the Unity engine, not Unity itself: the members the project calls, and a host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661 // Unity처럼 == 만 바꾼다

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // Unity처럼 파괴된 오브젝트는 null과 같다
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    public struct Vector3
    {
        public float x, y, z;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal readonly List<IEnumerator> coroutines = new List<IEnumerator>();

        // Unity처럼 첫 yield까지 바로 실행한다
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add(routine);
        }

        public void StopAllCoroutines() => coroutines.Clear();

        // Awake, Start, Update는 Unity처럼 이름으로 찾는다 (private 포함)
        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class GameObject : Object
    {
        public string name;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Animator : Component
    {
        public string lastTrigger { get; private set; } //화면에 보이는 애니메이션

        /// <summary>
        /// Only records the name, unlike Unity, where a trigger sets an animation parameter that
        /// drives the state machine and there is no lastTrigger.
        /// </summary>
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public enum KeyCode { Space = 32, Mouse0 = 323 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

        // 호스트가 키 입력을 넣는다; 뗀 키는 다음 한 프레임 동안 up
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                held.Add(key);
            else if (held.Remove(key))
                released.Add(key);
        }

        internal static void EndFrame() => released.Clear();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// The result can reach min but never max, since NextDouble stays below 1; Unity's float
        /// Range can also return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static int Abs(int value) => Math.Abs(value);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// Points at the program's own folder, where Unity gives the project's StreamingAssets
        /// folder.
        /// </summary>
        public static string streamingAssetsPath => AppContext.BaseDirectory; //프로그램 폴더
    }

    // 엔진이 하는 일: 씬의 오브젝트, 프레임 루프, 씬 내리기
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> behaviours = objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            // 이번 프레임에 시작된 코루틴은 다음 프레임부터 이어간다
            var running = behaviours.Select(b => (b, routines: b.coroutines.ToArray())).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            behaviours.ForEach(b => b.Call("Update"));
            foreach (var (b, routines) in running)
            {
                foreach (IEnumerator routine in routines)
                {
                    if (b.coroutines.Contains(routine) && !routine.MoveNext())
                        b.coroutines.Remove(routine);
                }
            }
            Input.EndFrame();
        }

        public static void UnloadScene()
        {
            foreach (GameObject o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        /// <summary>
        /// Keeps any value as set, such as 75; Unity's Slider clamps it to minValue and maxValue, 0
        /// to 1 by default.
        /// </summary>
        public float value { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text { get; set; }
    }
}
