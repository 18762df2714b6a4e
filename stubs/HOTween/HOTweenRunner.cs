/*
 * Stand-in for HOTween's hidden driver: a MonoBehaviour on a DontDestroyOnLoad GameObject that
 * advances every playing tween and sequence by Time.deltaTime in its Update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    internal sealed class HOTweenRunner : MonoBehaviour
    {
        private static readonly List<ABSTweenComponent> _playing = new List<ABSTweenComponent>();
        private static HOTweenRunner _instance;

        internal static void Register(ABSTweenComponent component)
        {
            EnsureRunner();
            if (!_playing.Contains(component))
            {
                _playing.Add(component);
            }
        }

        internal static void Unregister(ABSTweenComponent component)
        {
            _playing.Remove(component);
        }

        private static void EnsureRunner()
        {
            if (_instance != null)
            {
                return;
            }
            GameObject runnerObject = new GameObject("HOTween");
            Object.DontDestroyOnLoad(runnerObject);
            _instance = runnerObject.AddComponent<HOTweenRunner>();
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            ABSTweenComponent[] playing = _playing.ToArray();
            for (int i = 0; i < playing.Length; i++)
            {
                if (_playing.Contains(playing[i]))
                {
                    playing[i].Advance(deltaTime);
                }
            }
        }

        private void OnDestroy()
        {
            // Tweens stop with their driver (the engine only destroys it when everything goes).
            if (_instance == this)
            {
                _instance = null;
                _playing.Clear();
            }
        }
    }
}
