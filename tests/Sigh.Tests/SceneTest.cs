using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in scene and clock are global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sigh.Tests
{
    /// <summary>Each test starts from an empty scene and records what is logged.</summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly List<(string text, LogType type)> logs = new List<(string, LogType)>();

        protected SceneTest()
        {
            Host.Reset();
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string text, string stackTrace, LogType type) => logs.Add((text, type));

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Host.Reset();
        }

        protected IEnumerable<string> Logged(LogType type) => logs.Where(l => l.type == type).Select(l => l.text);

        /// <summary>Equal within the engine's vector tolerance; a Vector2 compares with z 0.</summary>
        protected static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected == actual, expected + " != " + actual);

        protected static void Step(int frames = 1, float deltaTime = 1 / 60f)
        {
            for (int i = 0; i < frames; i++) Host.Step(deltaTime);
        }

        /// <summary>
        /// Adds T to a new GameObject with its fields set first, as the Inspector would, then
        /// activates it (Awake, OnEnable).
        /// </summary>
        protected static T Spawn<T>(params (string field, object value)[] fields) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var component = go.AddComponent<T>();
            foreach (var (field, value) in fields) Host.SetField(component, field, value);
            go.SetActive(true);
            return component;
        }
    }
}
