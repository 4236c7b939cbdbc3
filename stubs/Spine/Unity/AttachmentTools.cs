// Stand-in for spine-unity (Spine.Unity), module Spine.Unity.Modules.AttachmentTools: the extension
// methods that make region attachments from sprites and atlas regions and clone skins. Attachments
// keep their source (sprite or region) as renderer object; no texture is copied.
using UnityEngine;

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class AttachmentRegionExtensions
    {
        // The offset only moves the drawn quad; nothing is drawn here.
        public static void SetPositionOffset(this RegionAttachment regionAttachment, Vector2 offset) { }

        public static RegionAttachment ToRegionAttachment(this AtlasRegion region, string attachmentName, float scale = 0.01f, float rotation = 0f)
        {
            return new RegionAttachment(attachmentName) { RendererObject = region, Rotation = rotation };
        }
    }

    public static class SpriteAtlasRegionExtensions
    {
        public static RegionAttachment ToRegionAttachmentPMAClone(this Sprite sprite, Shader shader)
        {
            return new RegionAttachment(sprite.name ?? "sprite") { RendererObject = sprite };
        }
    }

    public static class SkinUtilities
    {
        // A new skin holding the skeleton's current skin's attachments (and the default skin's
        // first, if asked); the attachments themselves are shared.
        public static Skin GetClonedSkin(this Skeleton skeleton, string newSkinName, bool includeDefaultSkin = false)
        {
            Skin clone = new Skin(newSkinName);
            if (includeDefaultSkin && skeleton.data.defaultSkin != null)
                foreach (var entry in skeleton.data.defaultSkin.attachments) clone.attachments[entry.Key] = entry.Value;
            if (skeleton.skin != null)
                foreach (var entry in skeleton.skin.attachments) clone.attachments[entry.Key] = entry.Value;
            return clone;
        }
    }
}
