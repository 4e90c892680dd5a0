/*
 * Provides Rewired's platform-specific hooks for a non-editor build: platform detection, a
 * recompile check that does nothing, and the external-tools object handed to the base class.
 */
using Rewired;
using Rewired.Data;
using Rewired.Utils;
using Rewired.Utils.Interfaces;
using Rewired.Platforms;
using Rewired.Platforms.Custom;

using Application = UnityEngine.Application;
using UnityEngine;

using System.Text.RegularExpressions;
using System.ComponentModel;

namespace Rewired {
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public sealed class InputManager : InputManager_Base
    {
        public InputManager()
        {
        }

        /// <summary>
        /// The platform is first reset to Unknown and then overwritten with Windows, so every run
        /// reports Windows whatever the device name or model.
        /// </summary>
        protected override void DetectPlatform()
        {
            editorPlatform = EditorPlatform.None;

            platform = Platform.Unknown;
            webplayerPlatform = WebplayerPlatform.None;

            isEditor = false;

            string deviceName = SystemInfo.deviceName ?? string.Empty;
            string deviceModel = SystemInfo.deviceModel ?? string.Empty;
            platform = Platform.Windows;
        }

        protected override void CheckRecompile()
        {
            // Not in Editor
        }

        /// <summary>
        /// Builds a new ExternalTools object on each call instead of caching one.
        /// </summary>
        protected override IExternalTools GetExternalTools()
        {
            return new Rewired.Utils.ExternalTools();
        }

        private bool CheckDeviceName(string searchPattern, string deviceName, string deviceModel)
        {
            return Regex.IsMatch(deviceName, searchPattern, RegexOptions.IgnoreCase) || Regex.IsMatch(deviceModel, searchPattern, RegexOptions.IgnoreCase);
        }
   }
}
