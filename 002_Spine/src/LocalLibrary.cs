/*
 * Small helpers for a Unity client that uses SLua. The Lua-exposed Spine helper puts a sprite into
 * a cloned skin: Dress clones the skin, DressUp builds an attachment, registers it under the named
 * slot and resets the pose, and Dress then reapplies the animation state. A spring routine turns
 * frame time into decaying movement, a component copies a target's position each frame, and two
 * data classes describe an asset bundle and an HTTP reply that can be read as UTF-8 text or saved
 * under StreamingAssets.
 */
using DG.Tweening;
using UnityEngine.UI;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using SLua;
using Spine;

using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;

[CustomLuaClass]
public class SpineTools
{
    public static void Dress(SkeletonAnimation skeletonAnimation, string slotName, string attachmentName, string atlasName, string spriteName)
    {
        var skeleton = skeletonAnimation.Skeleton;
        // The edit goes into a copy of the skin, so the shared skin asset is left unchanged.
        var cloneSkin = skeleton.GetClonedSkin("custom1");
        DressUp(skeletonAnimation.skeleton, cloneSkin, LoadTools.LoadSprite(atlasName, spriteName), slotName, attachmentName);
        // DressUp ends with SetToSetupPose, so the current animation is applied again here to
        // restore the pose it was showing.
        skeletonAnimation.state.Apply(skeleton);
    }

    static void DressUp(Skeleton skeleton, Skin skin, UnityEngine.Sprite sprite, string slotName, string attachmentName)
    {
        RegionAttachment attachment = sprite.ToRegionAttachmentPMAClone(Shader.Find("Spine/Skeleton"));
        attachment.UpdateOffset();
        var slotIndex = skeleton.FindSlotIndex(slotName);
        skin.AddAttachment(slotIndex, attachmentName, attachment);
        skeleton.SetSkin(skin);
        skeleton.SetToSetupPose();
    }

    static void DressUp(Skeleton skeleton, Skin skin, AtlasAsset atlasAsset,string spriteName, string slotName, string attachmentName)
    {
        // A scale of 0.01 gives 100 atlas pixels per world unit, and the zeroed offset and
        // rotation place the region at the bone origin.
        RegionAttachment attachment = atlasAsset.GetAtlas().FindRegion(spriteName).ToRegionAttachment("new hand", 0.01f, 0);
        attachment.SetPositionOffset(Vector3.zero);
        attachment.Rotation = 0;
        attachment.UpdateOffset();
        var slotIndex = skeleton.FindSlotIndex(slotName);
        skin.AddAttachment(slotIndex, attachmentName, attachment);
        skeleton.SetSkin(skin);
        skeleton.SetToSetupPose();
    }
}

public static class Tools
{
    public static Vector3 SpringDampen(ref Vector2 velocity, float strength, float deltaTime)
    {
        // Clamping to one second keeps a long frame stall from producing a huge jump.
        if (deltaTime > 1)
            deltaTime = 1f;
        // This is the share of velocity kept per millisecond, so a strength of 10 keeps 0.99.
        float dampeningFactor = 1f - strength * 0.001f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float totalDampening = Mathf.Pow(dampeningFactor, ms);
        // This sums the decaying velocity over ms steps as (f^ms - 1) / ln f. With strength 10 and
        // deltaTime 0.016, ms is 16, 0.99^16 is about 0.851 and ln 0.99 is about -0.01005, so
        // movement is about 14.8 × velocity. At strength 0, f is 1 and ln f is zero, so the plain
        // velocity * ms is used instead.
        Vector2 movement = dampeningFactor == 1f ? velocity * ms : velocity * ((totalDampening - 1f) / Mathf.Log(dampeningFactor));
        // Velocity decays in place, so the caller's value carries into the next frame.
        velocity = velocity * totalDampening;
        return movement * 0.06f;
    }

    public static Vector3 CalculatePosOffest(Vector3 pos, Vector3 targetPos, float offest)
    {
        // If pos equals targetPos, normalized returns zero and pos comes back unchanged.
        Vector3 direction = (targetPos - pos).normalized;
        return pos + direction * offest;
    }
}

[CustomLuaClass]
public class UIFollowTarget : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        if (target != null)
        {
            // Only world position is copied; the target's rotation and scale are not followed.
            transform.position = target.position;
        }
    }
}

public class AssetBundleInfo
{
    public string name;
    public string md5;
    public float size;
    public int type;
    public int level;

    public AssetBundleInfo(int type, string name, string md5, float size, int level)
    {
        this.type = type;
        this.name = name;
        this.size = size;
        this.md5 = md5;
        this.level = level;
    }
}

public class HTTPResponse
{
    private int statusCode;
    private byte[] responseBytes;
    private string error;

    public HTTPResponse()
    {

    }

    public HTTPResponse(byte[] content)
    {
        responseBytes = content;
    }

    public string GetResponseText()
    {
        if (responseBytes == null)
        {
            return null;
        }
        return Encoding.UTF8.GetString(responseBytes);
    }

    public void SaveResponseToFile(string fileName)
    {
        if (responseBytes == null)
        {
            return;
        }
        // FileMode.Create overwrites any existing file of the same name.
        string saveTo = Path.Combine(Application.dataPath + "/StreamingAssets", fileName);
        FileStream stream = new FileStream(saveTo, FileMode.Create);
        BinaryWriter bw = new BinaryWriter(stream);
        bw.Write(responseBytes);
        bw.Flush();
        bw.Close();
        stream.Close();
    }

    /// <summary>
    /// HTTP状态码 404...
    /// </summary>
    public int StatusCode
    {
        get
        {
            return statusCode;
        }
        set
        {
            statusCode = value;
        }
    }

    /// <summary>
    /// 错误信息
    /// </summary>
    public string Error
    {
        get
        {
            return error;
        }
        set
        {
            error = value;
        }
    }
}
