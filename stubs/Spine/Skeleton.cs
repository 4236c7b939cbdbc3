// Stand-in for the Spine runtime (Spine): a skeleton instance (bones, slots with their current
// attachment, the active skin) and skins mapping (slot index, name) to attachments. Skin switching
// and attachment lookup follow the runtime; bone posing is not computed (rendering only).
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        internal SkeletonData data;
        internal ExposedList<Bone> bones = new ExposedList<Bone>();
        internal ExposedList<Slot> slots = new ExposedList<Slot>();
        internal Skin skin;

        public Skeleton(SkeletonData data)
        {
            if (data == null) throw new ArgumentNullException("data");
            this.data = data;
            foreach (BoneData boneData in data.bones)
                bones.Add(new Bone(boneData, this, boneData.parent == null ? null : bones.Items[boneData.parent.index]));
            AddNewSlots();
        }

        // Placeholder data can gain slots after the skeleton was built.
        void AddNewSlots()
        {
            while (slots.Count < data.slots.Count)
            {
                SlotData slotData = data.slots.Items[slots.Count];
                slots.Add(new Slot(slotData, bones.Items[slotData.boneData.index]));
            }
        }

        public SkeletonData Data { get { return data; } }

        public Skin Skin { get { return skin; } }

        public Bone RootBone { get { return bones.Count == 0 ? null : bones.Items[0]; } }

        // Bones keep their setup pose (they are not animated here); slots take their setup attachments.
        public void SetToSetupPose()
        {
            foreach (Slot slot in slots) slot.SetToSetupPose();
        }

        public int FindSlotIndex(string slotName)
        {
            int index = data.FindSlotIndex(slotName);
            // The runtime searches the skeleton's own slots, which are fixed when it is built;
            // here the index comes from the data, and any slots the data gained since are built
            // before the index is used.
            AddNewSlots();
            return index;
        }

        public Slot FindSlot(string slotName)
        {
            int index = FindSlotIndex(slotName);
            return index < 0 ? null : slots.Items[index];
        }

        public void SetSkin(string skinName)
        {
            Skin found = data.FindSkin(skinName);
            if (found == null) throw new ArgumentException("Skin not found: " + skinName, "skinName");
            SetSkin(found);
        }

        // As the runtime: with a previous skin, slots showing its attachments take the new skin's
        // ones of the same name; without, slots take the new skin's setup attachments.
        public void SetSkin(Skin newSkin)
        {
            AddNewSlots();
            if (newSkin != null)
            {
                if (skin != null)
                    newSkin.AttachAll(this, skin);
                else
                    for (int i = 0; i < slots.Count; i++)
                    {
                        string name = slots.Items[i].data.attachmentName;
                        if (name == null) continue;
                        Attachment attachment = newSkin.GetAttachment(i, name);
                        if (attachment != null) slots.Items[i].Attachment = attachment;
                    }
            }
            skin = newSkin;
        }

        public Attachment GetAttachment(int slotIndex, string attachmentName)
        {
            if (attachmentName == null) throw new ArgumentNullException("attachmentName");
            if (skin != null)
            {
                Attachment attachment = skin.GetAttachment(slotIndex, attachmentName);
                if (attachment != null) return attachment;
            }
            Attachment found = data.defaultSkin == null ? null : data.defaultSkin.GetAttachment(slotIndex, attachmentName);
            // Unlike the runtime, which returns null for an attachment found in neither skin,
            // placeholder data here makes an empty region attachment on the spot and stores it in
            // the default skin, so later lookups return that same attachment.
            if (found == null && data.placeholder)
            {
                found = new RegionAttachment(attachmentName);
                data.defaultSkin.AddAttachment(slotIndex, attachmentName, found);
            }
            return found;
        }

        public void SetAttachment(string slotName, string attachmentName)
        {
            if (slotName == null) throw new ArgumentNullException("slotName");
            int index = FindSlotIndex(slotName);
            if (index < 0) throw new Exception("Slot not found: " + slotName);
            Attachment attachment = null;
            if (attachmentName != null)
            {
                attachment = GetAttachment(index, attachmentName);
                if (attachment == null) throw new Exception("Attachment not found: " + attachmentName + ", for slot: " + slotName);
            }
            slots.Items[index].Attachment = attachment;
        }
    }

    public class Bone
    {
        internal BoneData data;
        internal Skeleton skeleton;
        internal Bone parent;

        public Bone(BoneData data, Skeleton skeleton, Bone parent)
        {
            this.data = data;
            this.skeleton = skeleton;
            this.parent = parent;
        }
    }

    public class Slot
    {
        internal SlotData data;
        internal Bone bone;
        internal Attachment attachment;

        public Slot(SlotData data, Bone bone)
        {
            this.data = data;
            this.bone = bone;
            SetToSetupPose();
        }

        public Attachment Attachment { get { return attachment; } set { attachment = value; } }

        public void SetToSetupPose()
        {
            // Only the attachment is reset; the runtime also resets the slot's colors.
            attachment = data.attachmentName == null ? null : bone.skeleton.GetAttachment(data.index, data.attachmentName);
        }
    }

    public class Skin
    {
        internal string name;
        internal readonly Dictionary<(int, string), Attachment> attachments = new Dictionary<(int, string), Attachment>();

        public Skin(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            this.name = name;
        }

        public string Name { get { return name; } }

        public void AddAttachment(int slotIndex, string name, Attachment attachment)
        {
            if (attachment == null) throw new ArgumentNullException("attachment");
            attachments[(slotIndex, name)] = attachment;
        }

        public Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment attachment;
            attachments.TryGetValue((slotIndex, name), out attachment);
            return attachment;
        }

        internal void AttachAll(Skeleton skeleton, Skin oldSkin)
        {
            foreach (KeyValuePair<(int, string), Attachment> entry in oldSkin.attachments)
            {
                Slot slot = skeleton.slots.Items[entry.Key.Item1];
                if (slot.attachment != entry.Value) continue;
                Attachment attachment = GetAttachment(entry.Key.Item1, entry.Key.Item2);
                if (attachment != null) slot.attachment = attachment;
            }
        }

        public override string ToString() { return name; }
    }
}
