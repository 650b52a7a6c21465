// Stand-in for the WUL UI library: skin painting (SkinPaintEventArgs, SkinPaintEventHandler, SkinItemState, skin helpers, SkinUtils, GPTextRenderer).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WUL.Engine;

namespace WUL.Forms
{
    public enum TextEffect
    {
        None,
        ThreeD
    }

    public enum TextGlyphRelation
    {
        GlyphBeforeText,
        TextBeforeGlyph,
        GlyphAboveText,
        TextAboveGlyph,
        TextUnderGlyph,
        GlyphTextVertical
    }

    public enum ThumbnailSize
    {
        Small,
        Medium,
        Large,
        XLarge,
        Custom
    }

    /// <summary>A control that repaints itself when the skin changes.</summary>
    public interface ISkinControl
    {
        void OnSkinChanged();
    }

    /// <summary>The graphics' clip as a device context: saved, narrowed and restored.</summary>
    public class SkinDC
    {
        private readonly Graphics graphics;
        private readonly Stack<GraphicsState> states = new Stack<GraphicsState>();

        internal SkinDC(Graphics graphics)
        {
            this.graphics = graphics;
        }

        public void SaveHdc()
        {
            states.Push(graphics.Save());
        }

        public void IntersectClip(Rectangle rect)
        {
            graphics.SetClip(rect, CombineMode.Intersect);
        }

        public void RestoreHdc()
        {
            if (states.Count > 0)
            {
                graphics.Restore(states.Pop());
            }
        }
    }

    public delegate void SkinPaintEventHandler(object sender, SkinPaintEventArgs e);

    public class SkinPaintEventArgs : EventArgs
    {
        public SkinPaintEventArgs(Graphics graphics)
        {
            Graphics = graphics;
            DC = new SkinDC(graphics);
        }

        public Graphics Graphics { get; }

        public Graphics WinGraphics => Graphics;

        public SkinDC DC { get; }

        /// <summary>No native device context under WinForms' own painting.</summary>
        public IntPtr HDC => IntPtr.Zero;

        public bool RenderTransparency { get; set; }
    }

    /// <summary>One state (normal, hot, pressed...) of a skin element.</summary>
    public class SkinItemState
    {
        private readonly Image image;

        public SkinItemState(Image image)
        {
            this.image = image;
        }

        public int Width => image.Width;

        public int Height => image.Height;

        public void Draw(Graphics graphics, Rectangle bounds)
        {
            Draw(graphics, bounds, 0, 255);
        }

        public void Draw(Graphics graphics, Rectangle bounds, int frame, int alpha)
        {
            graphics.DrawImage(image, bounds);
        }
    }

    /// <summary>Loads the states of a control's skin by name and follows skin changes.</summary>
    public class GControlSkinHelper : IDisposable
    {
        private readonly Control owner;
        private string skinName;
        private readonly Dictionary<int, SkinItemState> cache = new Dictionary<int, SkinItemState>();

        public GControlSkinHelper(Control owner) : this(owner, null)
        {
        }

        public GControlSkinHelper(Control owner, string skinName)
        {
            this.owner = owner;
            this.skinName = skinName;
            SkinEngine.SkinChanged += OnEngineSkinChanged;
        }

        public event EventHandler SkinChanged;

        public string SkinName
        {
            get => skinName;
            set
            {
                if (value != skinName)
                {
                    skinName = value;
                    ClearCache();
                    SkinChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public int AnimationFrame => 0;

        public SkinItemState LoadSkinState(int index)
        {
            if (string.IsNullOrEmpty(skinName))
            {
                return null;
            }
            if (!cache.TryGetValue(index, out SkinItemState state))
            {
                state = new SkinItemState(SkinEngine.LoadImage(skinName + "#" + index));
                cache[index] = state;
            }
            return state;
        }

        public void ClearCache()
        {
            cache.Clear();
        }

        private void OnEngineSkinChanged(object sender, EventArgs e)
        {
            ClearCache();
            (owner as ISkinControl)?.OnSkinChanged();
            SkinChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            SkinEngine.SkinChanged -= OnEngineSkinChanged;
        }
    }

    public class GSmartSkinHelper : GControlSkinHelper
    {
        public GSmartSkinHelper(Control owner, string skinName) : base(owner, skinName)
        {
        }
    }

    public static class SkinUtils
    {
        private static int? pixelsPerInch;

        public static int PixelsPerInch
        {
            get
            {
                if (pixelsPerInch == null)
                {
                    try
                    {
                        using (Bitmap bitmap = new Bitmap(1, 1))
                        using (Graphics graphics = Graphics.FromImage(bitmap))
                        {
                            pixelsPerInch = (int)Math.Round(graphics.DpiX);
                        }
                    }
                    catch (Exception)
                    {
                        pixelsPerInch = 96;
                    }
                }
                return pixelsPerInch.Value;
            }
        }

        public static bool IsWindowsXPOrUp => Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(5, 1);
    }

    public static class GPTextRenderer
    {
        public static SizeF MeasureText(Graphics graphics, string text, Font font)
        {
            return graphics.MeasureString(text ?? string.Empty, font);
        }
    }
}
