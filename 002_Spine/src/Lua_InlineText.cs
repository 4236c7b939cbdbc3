/*
 * Exposes InlineText to Lua scripts through SLua. Each static wrapper reads the target instance
 * from stack slot 1 via checkSelf, reads any argument from slot 2, calls the matching InlineText
 * member, then pushes true followed by any result and returns how many values it pushed. Any
 * exception is handed to error, whose return value becomes the result count. reg builds the
 * InlineText type table, attaches the wrappers and the three properties, and links the metatable
 * to Text so Lua can also reach inherited members.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Scripting;
using SLua;

[Preserve]
public class Lua_InlineText : SLua.LuaObject
{
    [Preserve]
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	static public int ActiveText(System.IntPtr l) {
		try {
			// checkSelf turns slot 1 into the bound object; if it is not an InlineText, the cast
			// throws and the catch block reports it through error.
			InlineText self=(InlineText)checkSelf(l);
			self.ActiveText();
			pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return error(l,e);
		}
	}
    [Preserve]
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	static public int SetText(System.IntPtr l) {
		try {
			InlineText self=(InlineText)checkSelf(l);
			System.String a1;
			// Slot 2 holds the first real argument because slot 1 is the instance; if the value
			// does not convert, the exception reaches the catch block before SetText runs.
			checkType(l,2,out a1);
			self.SetText(a1);
			pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return error(l,e);
		}
	}
    [Preserve]
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	static public int SetVerticesDirty(System.IntPtr l) {
		try {
			// The call below goes through a Graphic cast, which picks Graphic's virtual method; an
			// InlineText override still runs, but a member hidden with new would not be reached.
			InlineText self=(InlineText)checkSelf(l);
			((Graphic)self).SetVerticesDirty();
			pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return error(l,e);
		}
	}
    [Preserve]
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	static public int txtTrueWidth(System.IntPtr l) {
		try {
			InlineText self=(InlineText)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			var ret=self.txtTrueWidth(a1);
			// The leading true is the success flag, so Lua receives two values, the flag and then
			// the width, which is why this wrapper returns 2.
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(System.Exception e) {
			return error(l,e);
		}
	}
    [Preserve]
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	static public int UpdateDrawnSprite(System.IntPtr l) {
		try {
			InlineText self=(InlineText)checkSelf(l);
			self.UpdateDrawnSprite();
			pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return error(l,e);
		}
	}
    [Preserve]
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	static public int GetBgWidth(System.IntPtr l) {
		try {
			InlineText self=(InlineText)checkSelf(l);
			var ret=self.GetBgWidth();
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(System.Exception e) {
			return error(l,e);
		}
	}
    [Preserve]
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	static public int GetTotalHeight(System.IntPtr l) {
		try {
			InlineText self=(InlineText)checkSelf(l);
			var ret=self.GetTotalHeight();
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(System.Exception e) {
			return error(l,e);
		}
	}
    [Preserve]
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	static public int OnPointerClick(System.IntPtr l) {
		try {
			InlineText self=(InlineText)checkSelf(l);
			UnityEngine.EventSystems.PointerEventData a1;
			checkType<UnityEngine.EventSystems.PointerEventData>(l,2,out a1);
			self.OnPointerClick(a1);
			pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return error(l,e);
		}
	}
    [Preserve]
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	static public int get_OnHrefClick(System.IntPtr l) {
		try {
			InlineText self=(InlineText)checkSelf(l);
			pushValue(l,true);
			// Pushes the HrefClickEvent object that the instance currently holds in OnHrefClick.
			pushValue(l, self.OnHrefClick);
			return 2;
		}
		catch(System.Exception e) {
			return error(l,e);
		}
	}
    [Preserve]
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	static public int set_OnHrefClick(System.IntPtr l) {
		try {
			InlineText self=(InlineText)checkSelf(l);
			InlineText.HrefClickEvent v;
			checkType<InlineText.HrefClickEvent>(l,2,out v);
			// Replaces the whole event object, so listeners attached to the previous one are no
			// longer reached through OnHrefClick.
			self.OnHrefClick=v;
			pushValue(l,true);
			return 1;
		}
		catch(System.Exception e) {
			return error(l,e);
		}
	}
    [Preserve]
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	static public int get_preferredWidth(System.IntPtr l) {
		try {
			InlineText self=(InlineText)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.preferredWidth);
			return 2;
		}
		catch(System.Exception e) {
			return error(l,e);
		}
	}
    [Preserve]
	[MonoPInvokeCallbackAttribute(typeof(SLua.LuaCSFunction))]
	static public int get_preferredHeight(System.IntPtr l) {
		try {
			InlineText self=(InlineText)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.preferredHeight);
			return 2;
		}
		catch(System.Exception e) {
			return error(l,e);
		}
	}
    [Preserve]
	static public void reg(System.IntPtr l) {
		getTypeTable(l,"InlineText");
		addMember(l,ActiveText);
		addMember(l,SetText);
		addMember(l,SetVerticesDirty);
		addMember(l,txtTrueWidth);
		addMember(l,UpdateDrawnSprite);
		addMember(l,GetBgWidth);
		addMember(l,GetTotalHeight);
		addMember(l,OnPointerClick);
		// Registered with both a getter and a setter, so Lua can read and assign OnHrefClick.
		addMember(l,"OnHrefClick",get_OnHrefClick,set_OnHrefClick,true);
		// Passing null as the setter leaves preferredWidth read-only from Lua; preferredHeight on
		// the next line is registered the same way.
		addMember(l,"preferredWidth",get_preferredWidth,null,true);
		addMember(l,"preferredHeight",get_preferredHeight,null,true);
		// Passing Text as the base type lets lookups that miss InlineText's table continue into
		// the Text bindings.
		createTypeMetatable(l,null, typeof(InlineText),typeof(Text));
	}
}
