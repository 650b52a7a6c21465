// Stand-in for the WUL UI library: SkinEngine, whose skin images are blank placeholder bitmaps (the message boxes' icons 60 px, others 16 px).
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WUL.Engine
{
    public static class SkinEngine
    {
        private static readonly Dictionary<string, Image> images = new Dictionary<string, Image>(StringComparer.OrdinalIgnoreCase);

        private static readonly string[] MessageIcons = { "ErrorIcon", "QuestionIcon", "WarningIcon", "InformationIcon", "InformationIconEx", "imgSuccessIcon" };

        internal static string CurrentSkin { get; private set; } = "Default";

        internal static event EventHandler SkinChanged;

        public static void ChangeSkin(string skinName, string resourceKey)
        {
            CurrentSkin = string.IsNullOrEmpty(skinName) ? "Default" : skinName;
            lock (images)
            {
                images.Clear();
            }
            SkinChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>The image a skin names: a blank (transparent) placeholder, shared per name.</summary>
        public static Image LoadImage(string name)
        {
            lock (images)
            {
                if (!images.TryGetValue(name ?? string.Empty, out Image image))
                {
                    // The message boxes' icons are 60 px, as the program's boxes lay them out; the other images 16 px.
                    image = Array.IndexOf(MessageIcons, name) >= 0 ? new Bitmap(60, 60) : new Bitmap(16, 16);
                    images[name ?? string.Empty] = image;
                }
                return image;
            }
        }
    }
}
