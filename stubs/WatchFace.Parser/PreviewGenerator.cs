// Stand-in for the WatchFace.Parser library, which no registry serves: composes the preview of
// a face from its images.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Resources.Models;
using WatchFace.Parser.Models;

namespace WatchFace.Parser
{
    public static class PreviewGenerator
    {
        /// <summary>
        /// A new bitmap just large enough to hold every image at its place, drawn in the order of
        /// the parameters. DrawImage without a size keeps each image at the resolution set on it.
        /// </summary>
        public static Image CreateImage(List<Parameter> parameters, List<BitmapList> images, WatchState state)
        {
            var width = parameters.Select(p => p.X + images[p.ImageIndex].Bitmap.Width).DefaultIfEmpty(0).Max();
            var height = parameters.Select(p => p.Y + images[p.ImageIndex].Bitmap.Height).DefaultIfEmpty(0).Max();
            var preview = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
            using (var graphics = Graphics.FromImage(preview))
            {
                foreach (var p in parameters)
                    graphics.DrawImage(images[p.ImageIndex].Bitmap, p.X, p.Y);
            }
            return preview;
        }
    }
}

namespace WatchFace.Parser.Models
{
    /// <summary>Empty: the images of these faces don't depend on the watch's state.</summary>
    public class WatchState
    {
    }
}
