// Stand-in for the WatchFace.Parser library, which no registry serves: turns a face into the
// list of images to draw.
using System.Collections.Generic;
using System.Linq;
using WatchFace.Parser.Models;

namespace WatchFace.Parser.Utils
{
    public static class ParametersConverter
    {
        /// <summary>One parameter for each image of the face, in drawing order.</summary>
        public static List<Parameter> Build(WatchFace wf, string path)
        {
            return wf.Images().ToList();
        }
    }
}

namespace WatchFace.Parser.Models
{
    public class Parameter
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int ImageIndex { get; set; }
    }
}
