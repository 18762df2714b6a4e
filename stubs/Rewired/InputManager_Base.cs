/*
 * Stand-in for Rewired's InputManager_Base, the MonoBehaviour the project's InputManager derives
 * from. On Awake it lets the subclass detect the platform and check for a recompile, then starts
 * ReInput with its user data.
 */
using Rewired.Data;
using Rewired.Platforms;
using Rewired.Platforms.Custom;
using UnityEngine;

namespace Rewired
{
    public abstract class InputManager_Base : MonoBehaviour
    {
        public UserData userData = new UserData();

        protected bool isEditor;
        protected Platform platform;
        protected EditorPlatform editorPlatform;
        protected WebplayerPlatform webplayerPlatform;
        protected CustomPlatform customPlatform;

        protected abstract void DetectPlatform();

        protected abstract void CheckRecompile();

        protected abstract string GetFocusedEditorWindowTitle();

        private void Awake()
        {
            DetectPlatform();
            CheckRecompile();
            ReInput.Initialize(userData);
        }
    }
}
