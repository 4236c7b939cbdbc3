/*
 * Exposes Spine.Unity.SkeletonDataAsset to Lua scripts through SLua. Each static callback reads
 * its arguments from the Lua stack at l, calls the matching member on the asset, and on success
 * pushes true followed by any result. The int it returns is the number of values left on the
 * stack. Exceptions are caught and passed to error(l,e), whose return becomes the result count.
 * reg must run before Lua can reach any of these callbacks: it opens the type table, adds each
 * method and property, and then builds the metatable that ties in the constructor and the
 * ScriptableObject base type.
 */
using System;
using UnityEngine;
using Spine;

/// <summary>
/// Preserve stops Unity's code stripping from removing this class, whose callbacks are reached only
/// through delegates handed to Lua in reg.
/// </summary>
[UnityEngine.Scripting.Preserve]
public class Lua_Spine_Unity_SkeletonDataAsset : SLua.LuaObject {
	/// <summary>
	/// MonoPInvokeCallback marks the method as callable from native code, which ahead-of-time
	/// builds need for delegates that the Lua runtime invokes.
	/// </summary>
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int constructor(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset o;
			o = new Spine.Unity.SkeletonDataAsset();
			// The leading true is the status value that precedes every successful result in this
			// binding, so the return count is always one more than the number of real results.
			pushValue(l, true);
			pushValue(l, o);
			return 2;
		}
		catch(Exception e) {
			// error(l,e) reports the exception to Lua, and its return value is used as the result
			// count in place of the normal values.
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Clear(System.IntPtr l) {
		try {
			// checkSelf reads the instance at stack index 1, the receiver of a method-style call,
			// so real arguments start at index 2.
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			// Calls Clear and returns only the status value, because Clear has no result to pass
			// back.
			self.Clear();
			pushValue(l, true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int GetSkeletonData(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			System.Boolean a1;
			// Reads the Boolean at index 2, the first argument after self, and passes it straight
			// to GetSkeletonData.
			checkType(l,2,out a1);
			Spine.SkeletonData ret=self.GetSkeletonData(a1);
			pushValue(l, true);
			pushValue(l, ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int FillStateData(System.IntPtr l) {
		try {
			// Calls FillStateData for its effect only, so just the status value goes back to Lua.
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			self.FillStateData();
			pushValue(l, true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int GetAnimationStateData(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			// Returns two values: the status, then the AnimationStateData produced by
			// GetAnimationStateData.
			Spine.AnimationStateData ret=self.GetAnimationStateData();
			pushValue(l, true);
			pushValue(l, ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int CreateRuntimeInstance_s(System.IntPtr l) {
		try {
			// lua_gettop gives the number of arguments on the stack, which matchType uses to check
			// the argument count.
			int count = SLua.LuaDLL.lua_gettop(l);
			// First tries the overload that takes an array of atlas assets. For example, a call
			// with (text asset, table of atlases, true, 0.01) matches here and never reaches the
			// second check.
			bool matched = matchType(l, count, 1, typeof(UnityEngine.TextAsset), typeof(Spine.Unity.AtlasAsset[]), typeof(bool), typeof(System.Single));
			if (matched)
			{
				UnityEngine.TextAsset a1;
				checkType(l, 1, out a1);
				Spine.Unity.AtlasAsset[] a2;
				// checkArray converts the Lua value at index 2 into an AtlasAsset array.
				checkArray(l, 2, out a2);
				System.Boolean a3;
				checkType(l, 3, out a3);
				System.Single a4;
				checkType(l, 4, out a4);
				Spine.Unity.SkeletonDataAsset ret=Spine.Unity.SkeletonDataAsset.CreateRuntimeInstance(a1,a2,a3,a4);
				pushValue(l, true);
				pushValue(l, ret);
				return 2;
			}
			// Falls back to the overload that takes a single AtlasAsset in position 2, with the
			// same types in the other three positions.
			matched = matchType(l, count, 1, typeof(UnityEngine.TextAsset), typeof(Spine.Unity.AtlasAsset), typeof(bool), typeof(System.Single));
			if (matched)
			{
				UnityEngine.TextAsset a1;
				checkType(l, 1, out a1);
				Spine.Unity.AtlasAsset a2;
				checkType(l, 2, out a2);
				System.Boolean a3;
				checkType(l, 3, out a3);
				System.Single a4;
				checkType(l, 4, out a4);
				Spine.Unity.SkeletonDataAsset ret=Spine.Unity.SkeletonDataAsset.CreateRuntimeInstance(a1,a2,a3,a4);
				pushValue(l, true);
				pushValue(l, ret);
				return 2;
			}
			// If neither signature matches, it returns false plus a message, not an exception, so
			// the caller receives two values either way.
			pushValue(l, false);
			SLua.LuaDLL.lua_pushstring(l, "No matched override function CreateRuntimeInstance to call");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_atlasAssets(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.atlasAssets);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_atlasAssets(System.IntPtr l) {
		try {
			// Setters read the new value from index 2 and return only the status value.
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			Spine.Unity.AtlasAsset[] v;
			// The Lua value is converted to a managed array and assigned as-is, replacing the
			// whole atlasAssets field.
			checkArray(l,2,out v);
			self.atlasAssets=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_scale(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.scale);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_scale(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			System.Single v;
			// Reads the number at index 2 and stores it in scale.
			checkType(l,2,out v);
			self.scale=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_skeletonJSON(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.skeletonJSON);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_skeletonJSON(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			UnityEngine.TextAsset v;
			checkType(l,2,out v);
			self.skeletonJSON=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_fromAnimation(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.fromAnimation);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_fromAnimation(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			System.String[] v;
			// Converts the Lua value at index 2 into a string array and replaces fromAnimation
			// with it.
			checkArray(l,2,out v);
			self.fromAnimation=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_toAnimation(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.toAnimation);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_toAnimation(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			System.String[] v;
			// Converts the Lua value at index 2 into a string array and replaces toAnimation with
			// it.
			checkArray(l,2,out v);
			self.toAnimation=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_duration(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.duration);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_duration(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			System.Single[] v;
			// Converts the Lua value at index 2 into a float array and replaces duration with it.
			checkArray(l,2,out v);
			self.duration=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_defaultMix(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.defaultMix);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_defaultMix(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			System.Single v;
			// Reads the number at index 2 and stores it in defaultMix.
			checkType(l,2,out v);
			self.defaultMix=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_controller(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.controller);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_controller(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			UnityEngine.RuntimeAnimatorController v;
			// Reads a RuntimeAnimatorController from index 2 and assigns it to controller.
			checkType(l,2,out v);
			self.controller=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[SLua.MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_IsLoaded(System.IntPtr l) {
		try {
			Spine.Unity.SkeletonDataAsset self=(Spine.Unity.SkeletonDataAsset)checkSelf(l);
			pushValue(l,true);
			// Pushes the current value of IsLoaded without changing anything on the asset.
			pushValue(l,self.IsLoaded);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[UnityEngine.Scripting.Preserve]
	static public void reg(System.IntPtr l) {
		getTypeTable(l,"Spine.Unity.SkeletonDataAsset");
		// Methods are registered by delegate, so Lua sees them under their C# method names.
		addMember(l,Clear);
		addMember(l,GetSkeletonData);
		addMember(l,FillStateData);
		addMember(l,GetAnimationStateData);
		addMember(l,CreateRuntimeInstance_s);
		// Each property is registered under its Lua name with a getter and a setter delegate.
		addMember(l,"atlasAssets",get_atlasAssets,set_atlasAssets,true);
		addMember(l,"scale",get_scale,set_scale,true);
		addMember(l,"skeletonJSON",get_skeletonJSON,set_skeletonJSON,true);
		addMember(l,"fromAnimation",get_fromAnimation,set_fromAnimation,true);
		addMember(l,"toAnimation",get_toAnimation,set_toAnimation,true);
		addMember(l,"duration",get_duration,set_duration,true);
		addMember(l,"defaultMix",get_defaultMix,set_defaultMix,true);
		addMember(l,"controller",get_controller,set_controller,true);
		// IsLoaded is given a null setter, so Lua can read it but has no registered way to assign
		// it.
		addMember(l,"IsLoaded",get_IsLoaded,null,true);
		// Links the constructor and declares ScriptableObject as the base type for the Lua-side
		// type.
		createTypeMetatable(l,constructor, typeof(Spine.Unity.SkeletonDataAsset),typeof(UnityEngine.ScriptableObject));
	}
}
