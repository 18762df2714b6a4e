/*
 * Initializes Rewired with a fixed platform. DetectPlatform clears the editor, webplayer and
 * editor flags, reads the device name and model with null replaced by empty, and then sets the
 * platform to Windows. The recompile check does nothing, and the focused editor window title is
 * always empty.
 */
namespace Rewired {
	using UnityEngine;
	using Rewired.Platforms;
	using Rewired.Platforms.Custom;
	using Rewired.Utils;

	/// <summary>
	/// This class handles initialization of the core Rewired framework.
	/// </summary>
	public sealed class InputManager : InputManager_Base {

        /// <summary>
        /// Detects the platform on which the game is currently running and sets the platform properties.
        /// </summary>
        protected override void DetectPlatform() {
            // Always set this first
            this.editorPlatform = EditorPlatform.None;

            // Each field starts from a neutral value, and platform always ends as Windows,
            // whatever the device reports.
            this.platform = Platform.Unknown;
            this.webplayerPlatform = WebplayerPlatform.None;
            this.isEditor = false;
            string deviceName = UnityEngine.SystemInfo.deviceName;
            if (deviceName == null) deviceName = string.Empty;
            string deviceModel = UnityEngine.SystemInfo.deviceModel;
            if (deviceModel == null) deviceModel = string.Empty;
            this.platform = Platform.Windows;
        }

        protected override void CheckRecompile() {}

        protected override string GetFocusedEditorWindowTitle() {
            return string.Empty;
        }
	}

}
