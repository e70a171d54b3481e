// Stand-in for the WatchFace.Parser library, which no registry serves: the face model that the
// program reads from JSON.
using System.Collections.Generic;
using WatchFace.Parser.Models;

namespace WatchFace.Parser
{
    /// <summary>
    /// A face is a background and a list of elements, each one image drawn at its place; image N
    /// is the file N.png in the face's folder. Either part may be left out.
    /// </summary>
    public class WatchFace
    {
        public Parameter Background { get; set; }
        public List<Parameter> Elements { get; set; }

        /// <summary>The face's images in drawing order: the background first, then the elements.</summary>
        public IEnumerable<Parameter> Images()
        {
            if (Background != null)
                yield return Background;
            if (Elements != null)
                foreach (var element in Elements)
                    yield return element;
        }
    }

    /// <summary>The program only declares a property of this type.</summary>
    public class Reader
    {
    }
}
