// Stand-in for the WatchFace.Parser library, which no registry serves: loads the images that a
// face refers to from its folder.
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Resources.Models;

namespace WatchFace.Parser
{
    public class ResourcesLoader
    {
        private readonly string directory;

        public ResourcesLoader(string directory)
        {
            this.directory = directory;
        }

        /// <summary>Images[N] holds N.png; its Bitmap is null where that file isn't there.</summary>
        public List<BitmapList> Images { get; } = new List<BitmapList>();

        /// <summary>Loads the images 0 up to the highest index that the face refers to.</summary>
        public void Process(WatchFace wf, string path)
        {
            var count = wf.Images().Select(e => e.ImageIndex + 1).DefaultIfEmpty(0).Max();
            for (var i = 0; i < count; i++)
            {
                var file = ImagePath(i);
                Images.Add(new BitmapList { Bitmap = File.Exists(file) ? new Bitmap(file) : null });
            }
        }

        /// <summary>
        /// Throws for a negative index and for an image that did not load. Every loaded entry is
        /// checked, not only those the face refers to: the program sets the resolution of each one.
        /// </summary>
        public void verifyResources(WatchFace wf)
        {
            var negative = wf.Images().FirstOrDefault(e => e.ImageIndex < 0);
            if (negative != null)
                throw NotFound(negative.ImageIndex);
            for (var i = 0; i < Images.Count; i++)
                if (Images[i].Bitmap == null)
                    throw NotFound(i);
        }

        private FileNotFoundException NotFound(int index)
        {
            return new FileNotFoundException(string.Format("{0}.png not found in {1}", index, directory), ImagePath(index));
        }

        private string ImagePath(int index)
        {
            return Path.Combine(directory, index + ".png");
        }
    }
}

namespace Resources.Models
{
    public class BitmapList
    {
        public Bitmap Bitmap { get; set; }
    }
}
