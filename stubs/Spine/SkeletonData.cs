// Stand-in for the Spine runtime (Spine): skeleton data read from a skeleton's JSON export (bones,
// slots, skins with their attachments, animations with their durations) and the list type the
// runtime exposes. Durations are the latest keyframe time found in each animation's timelines.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Spine
{
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items = new T[0];
        public int Count;

        public void Add(T item)
        {
            // Grows by exactly one slot per Add, so Items.Length always equals Count here. The
            // Spine runtime's ExposedList keeps spare capacity, so there Items can be longer than
            // Count.
            Array.Resize(ref Items, Count + 1);
            Items[Count++] = item;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++) yield return Items[i];
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SkeletonData
    {
        // A placeholder when there is no JSON: it has whatever animation (PlaceholderDuration
        // long), skin or slot it is asked for, so the code waiting on animations still runs.
        internal const float PlaceholderDuration = 1f;

        internal ExposedList<BoneData> bones = new ExposedList<BoneData>();
        internal ExposedList<SlotData> slots = new ExposedList<SlotData>();
        internal ExposedList<Skin> skins = new ExposedList<Skin>();
        internal Skin defaultSkin;
        internal ExposedList<Animation> animations = new ExposedList<Animation>();
        internal bool placeholder;

        public ExposedList<Skin> Skins { get { return skins; } }

        internal static SkeletonData Placeholder()
        {
            SkeletonData data = new SkeletonData { placeholder = true };
            data.bones.Add(new BoneData(0, "root", null));
            data.defaultSkin = new Skin("default");
            data.skins.Add(data.defaultSkin);
            return data;
        }

        public BoneData FindBone(string boneName)
        {
            if (boneName == null) throw new ArgumentNullException("boneName");
            foreach (BoneData bone in bones)
                if (bone.name == boneName) return bone;
            return null;
        }

        public int FindSlotIndex(string slotName)
        {
            if (slotName == null) throw new ArgumentNullException("slotName");
            for (int i = 0; i < slots.Count; i++)
                if (slots.Items[i].name == slotName) return i;
            // The Spine runtime returns -1 for an unknown slot. Only placeholder data differs: it
            // adds a slot on the root bone (bone 0) and returns that slot's index.
            if (!placeholder) return -1;
            slots.Add(new SlotData(slots.Count, slotName, bones.Items[0]));
            return slots.Count - 1;
        }

        public Skin FindSkin(string skinName)
        {
            if (skinName == null) throw new ArgumentNullException("skinName");
            foreach (Skin skin in skins)
                if (skin.name == skinName) return skin;
            // Unknown skins give null, as in the runtime, except on placeholder data, which
            // creates an empty skin of that name and keeps it.
            if (!placeholder) return null;
            Skin added = new Skin(skinName);
            skins.Add(added);
            return added;
        }

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException("animationName");
            foreach (Animation animation in animations)
                if (animation.name == animationName) return animation;
            if (!placeholder) return null;
            Animation added = new Animation(animationName, PlaceholderDuration);
            animations.Add(added);
            return added;
        }
    }

    public class BoneData
    {
        internal int index;
        internal string name;
        internal BoneData parent;
        internal float x, y, rotation, scaleX = 1f, scaleY = 1f;

        public BoneData(int index, string name, BoneData parent)
        {
            if (name == null) throw new ArgumentNullException("name");
            this.index = index;
            this.name = name;
            this.parent = parent;
        }
    }

    public class SlotData
    {
        internal int index;
        internal string name;
        internal BoneData boneData;
        internal string attachmentName;

        public SlotData(int index, string name, BoneData boneData)
        {
            if (name == null) throw new ArgumentNullException("name");
            if (boneData == null) throw new ArgumentNullException("boneData");
            this.index = index;
            this.name = name;
            this.boneData = boneData;
        }
    }

    public class Animation
    {
        internal string name;
        internal float duration;

        internal Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public string Name { get { return name; } }
    }

    // Reads the parts of a skeleton JSON export the code uses (skins in the 3.6 object form). Bone
    // positions are multiplied by scale, as the runtime does.
    static class SkeletonJson
    {
        internal static SkeletonData Read(string json, float scale)
        {
            JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(json.TrimStart('\uFEFF'), options))
            {
                JsonElement root = doc.RootElement, list;
                SkeletonData data = new SkeletonData();
                if (root.TryGetProperty("bones", out list))
                    foreach (JsonElement map in list.EnumerateArray())
                    {
                        BoneData parent = null;
                        string parentName = Text(map, "parent");
                        if (parentName != null && (parent = data.FindBone(parentName)) == null)
                            throw new Exception("Parent bone not found: " + parentName);
                        // Only bone x and y are multiplied by scale. The runtime also scales
                        // attachment sizes and offsets, and it reads bone fields such as length
                        // and shear that are dropped here.
                        data.bones.Add(new BoneData(data.bones.Count, Text(map, "name"), parent)
                        {
                            x = Number(map, "x", 0f) * scale,
                            y = Number(map, "y", 0f) * scale,
                            rotation = Number(map, "rotation", 0f),
                            scaleX = Number(map, "scaleX", 1f),
                            scaleY = Number(map, "scaleY", 1f)
                        });
                    }
                if (root.TryGetProperty("slots", out list))
                    foreach (JsonElement map in list.EnumerateArray())
                    {
                        string boneName = Text(map, "bone");
                        BoneData bone = data.FindBone(boneName);
                        if (bone == null) throw new Exception("Slot bone not found: " + boneName);
                        data.slots.Add(new SlotData(data.slots.Count, Text(map, "name"), bone) { attachmentName = Text(map, "attachment") });
                    }
                if (root.TryGetProperty("skins", out list))
                    foreach (JsonProperty skin in list.EnumerateObject()) ReadSkin(data, skin.Name, skin.Value);
                if (root.TryGetProperty("animations", out list))
                    foreach (JsonProperty animation in list.EnumerateObject())
                        data.animations.Add(new Animation(animation.Name, LatestTime(animation.Value)));
                return data;
            }
        }

        static void ReadSkin(SkeletonData data, string name, JsonElement attachments)
        {
            Skin skin = new Skin(name);
            foreach (JsonProperty slot in attachments.EnumerateObject())
            {
                int slotIndex = data.FindSlotIndex(slot.Name);
                if (slotIndex < 0) throw new Exception("Slot not found: " + slot.Name);
                foreach (JsonProperty entry in slot.Value.EnumerateObject())
                    skin.AddAttachment(slotIndex, entry.Name, ReadAttachment(entry.Value, entry.Name));
            }
            data.skins.Add(skin);
            if (name == "default") data.defaultSkin = skin;
        }

        static Attachment ReadAttachment(JsonElement map, string key)
        {
            string name = Text(map, "name") ?? key;
            string type = Text(map, "type") ?? "region";
            // No atlas is consulted. The runtime's atlas attachment loader fails when a region is
            // missing from the atlas, while here any name gives a RegionAttachment and every other
            // type becomes an OtherAttachment.
            return type == "region" ? new RegionAttachment(name) : new OtherAttachment(name);
        }

        // The animation lasts until its last keyframe: the largest "time" in any of its timelines.
        static float LatestTime(JsonElement element)
        {
            float latest = 0f;
            if (element.ValueKind == JsonValueKind.Object)
                foreach (JsonProperty p in element.EnumerateObject())
                    latest = Math.Max(latest, p.Name == "time" && p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetSingle() : LatestTime(p.Value));
            else if (element.ValueKind == JsonValueKind.Array)
                foreach (JsonElement e in element.EnumerateArray()) latest = Math.Max(latest, LatestTime(e));
            return latest;
        }

        static string Text(JsonElement map, string name)
        {
            JsonElement value;
            return map.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        static float Number(JsonElement map, string name, float defaultValue)
        {
            JsonElement value;
            return map.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.Number ? value.GetSingle() : defaultValue;
        }
    }
}
