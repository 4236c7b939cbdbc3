// Stand-in for the Spine runtime (Spine): attachments (kept by name, with a region attachment's
// renderer object and rotation) and texture atlases read from the atlas text format (region names
// only). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;

namespace Spine
{
    public abstract class Attachment
    {
        internal string name;

        protected Attachment(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            this.name = name;
        }

        public string Name { get { return name; } }

        public override string ToString() { return name; }
    }

    // Mesh, bounding box, path, point and clipping attachments: only their name matters here.
    sealed class OtherAttachment : Attachment
    {
        internal OtherAttachment(string name) : base(name) { }
    }

    public class RegionAttachment : Attachment, IHasRendererObject
    {
        public RegionAttachment(string name) : base(name) { }

        public object RendererObject { get; set; }

        public float Rotation { get; set; }

        // Bakes position, rotation and scale into the quad's vertex offsets: a rendering step.
        public void UpdateOffset() { }
    }

    // Named by TextureLoader; no page data is kept.
    public class AtlasPage { }

    public class AtlasRegion
    {
        public string name;
    }

    public class Atlas
    {
        readonly List<AtlasRegion> regions = new List<AtlasRegion>();

        // A page starts after a blank line with its image name; region names are the page's lines
        // without a colon ("key: value" lines are page and region settings, not kept).
        public Atlas(TextReader reader)
        {
            bool inPage = false;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) inPage = false;
                else if (!inPage) inPage = true;
                else if (line.IndexOf(':') < 0) regions.Add(new AtlasRegion { name = line });
            }
        }

        public AtlasRegion FindRegion(string name)
        {
            return regions.Find(r => r.name == name);
        }
    }
}
