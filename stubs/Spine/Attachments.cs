// Stand-in for the Spine runtime (Spine): attachments (region attachments as plain data; the other
// kinds are kept by name only) and texture atlases read from the atlas text format (page and region
// names, positions and sizes). Nothing is drawn.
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
        public RegionAttachment(string name) : base(name) { ScaleX = ScaleY = 1f; }

        public string Path { get; set; }

        public object RendererObject { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        public float Rotation { get; set; }

        public float ScaleX { get; set; }

        public float ScaleY { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        // Bakes position, rotation and scale into the quad's vertex offsets: a rendering step.
        public void UpdateOffset() { }
    }

    public class AtlasPage
    {
        public string name;
        public int width, height;
        public object rendererObject;
    }

    public class AtlasRegion
    {
        public AtlasPage page;
        public string name;
        public int x, y, width, height;
    }

    public class Atlas
    {
        readonly List<AtlasPage> pages = new List<AtlasPage>();
        readonly List<AtlasRegion> regions = new List<AtlasRegion>();

        // Pages start after a blank line with the image name; region names are the lines without
        // a colon; "key: a, b" lines set the page's or the current region's values.
        public Atlas(TextReader reader, string dir, TextureLoader textureLoader)
        {
            AtlasPage page = null;
            AtlasRegion region = null;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) { page = null; region = null; continue; }
                int colon = line.IndexOf(':');
                if (page == null)
                {
                    page = new AtlasPage { name = line };
                    pages.Add(page);
                    if (textureLoader != null) textureLoader.Load(page, System.IO.Path.Combine(dir, line));
                }
                else if (colon < 0)
                {
                    region = new AtlasRegion { page = page, name = line };
                    regions.Add(region);
                }
                else
                {
                    string[] values = line.Substring(colon + 1).Split(',');
                    int a, b;
                    if (values.Length < 2 || !int.TryParse(values[0].Trim(), out a) || !int.TryParse(values[1].Trim(), out b)) continue;
                    string key = line.Substring(0, colon).Trim();
                    if (region == null && key == "size") { page.width = a; page.height = b; }
                    else if (region != null && key == "xy") { region.x = a; region.y = b; }
                    else if (region != null && key == "size") { region.width = a; region.height = b; }
                }
            }
        }

        public AtlasRegion FindRegion(string name)
        {
            return regions.Find(r => r.name == name);
        }
    }
}
