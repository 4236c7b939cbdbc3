/*
 * Lets Lua functions stand in for .NET callbacks. Each static method takes a LuaFunction plus the
 * arguments of one callback signature, pushes those arguments onto that function's Lua stack, runs
 * it through pcall, and trims the stack again. Every method keeps the same order: read ld.L, call
 * pushTry to get an index top, push the arguments left to right, call pcall with the argument
 * count and top, then call lua_settop(l, top - 1). The methods that return a value read the first
 * result from index top + 1 with checkType before trimming the stack.
 */
namespace SLua
{
    using System;

    /// <summary>
    /// Holder for the adapter methods. The constructor does nothing and every member shown is
    /// static, so an instance carries no state of its own.
    /// </summary>
    public class LuaDelegation : LuaObject
    {
        public LuaDelegation()
        {
        }

        /// <summary>
        /// Callback with no arguments, so pcall is told 0 and the stack is trimmed straight after
        /// the call.
        /// </summary>
        internal static void Lua_UnityEngine_Application_LowMemoryCallback(LuaFunction ld)
        {
            IntPtr l = ld.L;
            // The index returned here is needed twice, by pcall and by the final trim, so it must
            // be kept until the method ends.
            int top = pushTry(l);
            ld.pcall(0, top);
            // Setting the top to top - 1 removes the slot at top and everything above it,
            // including any results the Lua function left. Without this, each callback would grow
            // the stack.
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Passes the RectTransform as the single argument; the argument count given to pcall must
        /// match the number of pushValue calls.
        /// </summary>
        internal static void Lua_UnityEngine_RectTransform_ReapplyDrivenProperties(LuaFunction ld, UnityEngine.RectTransform a1)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            ld.pcall(1, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// First of a run of two-argument event adapters. The handler is pushed before the event
        /// data, so the Lua function receives them in that order, and pcall is told 2 to match.
        /// </summary>
        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IBeginDragHandler(LuaFunction ld, UnityEngine.EventSystems.IBeginDragHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_ICancelHandler(LuaFunction ld, UnityEngine.EventSystems.ICancelHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IDeselectHandler(LuaFunction ld, UnityEngine.EventSystems.IDeselectHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IDragHandler(LuaFunction ld, UnityEngine.EventSystems.IDragHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IDropHandler(LuaFunction ld, UnityEngine.EventSystems.IDropHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IEndDragHandler(LuaFunction ld, UnityEngine.EventSystems.IEndDragHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Same shape as its neighbours, with the handler typed as IEventSystemHandler rather than
        /// one specific handler interface.
        /// </summary>
        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IEventSystemHandler(LuaFunction ld, UnityEngine.EventSystems.IEventSystemHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IInitializePotentialDragHandler(LuaFunction ld, UnityEngine.EventSystems.IInitializePotentialDragHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IMoveHandler(LuaFunction ld, UnityEngine.EventSystems.IMoveHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IPointerClickHandler(LuaFunction ld, UnityEngine.EventSystems.IPointerClickHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IPointerDownHandler(LuaFunction ld, UnityEngine.EventSystems.IPointerDownHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IPointerEnterHandler(LuaFunction ld, UnityEngine.EventSystems.IPointerEnterHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IPointerExitHandler(LuaFunction ld, UnityEngine.EventSystems.IPointerExitHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IPointerUpHandler(LuaFunction ld, UnityEngine.EventSystems.IPointerUpHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IScrollHandler(LuaFunction ld, UnityEngine.EventSystems.IScrollHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_ISelectHandler(LuaFunction ld, UnityEngine.EventSystems.ISelectHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_ISubmitHandler(LuaFunction ld, UnityEngine.EventSystems.ISubmitHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        internal static void Lua_UnityEngine_EventSystems_ExecuteEvents_EventFunction_1_UnityEngine_EventSystems_IUpdateSelectedHandler(LuaFunction ld, UnityEngine.EventSystems.IUpdateSelectedHandler a1, UnityEngine.EventSystems.BaseEventData a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Three arguments: two strings followed by the LogType value, in that order.
        /// </summary>
        internal static void Lua_UnityEngine_Application_LogCallback(LuaFunction ld, string a1, string a2, UnityEngine.LogType a3)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            // The cast to object makes the call bind to the pushValue overload that takes object,
            // whatever other overloads exist for this enum type.
            pushValue(l, (object)a3);
            ld.pcall(3, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Hands the Spine TrackEntry to Lua as the only argument; any value the function returns
        /// is discarded by the trim.
        /// </summary>
        internal static void Lua_Spine_AnimationState_TrackEntryDelegate(LuaFunction ld, Spine.TrackEntry a1)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            ld.pcall(1, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Returns a float produced by Lua. Before the stack is trimmed, the first result is read
        /// from the slot just above top.
        /// </summary>
        internal static float Lua_System_Func_2_UnityEngine_UI_ILayoutElement_float(LuaFunction ld, UnityEngine.UI.ILayoutElement a1)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            ld.pcall(1, top);
            float ret;
            // Only the first result is read; any further results are dropped by the settop that
            // follows.
            checkType(l, top + 1, out ret);
            // This trim must come after checkType, because it removes slot top + 1 and the result
            // with it.
            LuaDLL.lua_settop(l, top - 1);
            return ret;
        }

        /// <summary>
        /// Pushes the two ints and the RectTransform in parameter order, so Lua sees int,
        /// RectTransform, int.
        /// </summary>
        internal static void Lua_AntScroll_RenderDelegate(LuaFunction ld, int a1, UnityEngine.RectTransform a2, int a3)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            pushValue(l, a3);
            ld.pcall(3, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// No arguments and no result, the same sequence as the other zero-argument adapters.
        /// </summary>
        internal static void Lua_System_Action(LuaFunction ld)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            ld.pcall(0, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Pushes string, bool and string in parameter order, and pcall is told 3.
        /// </summary>
        internal static void Lua_UnityEngine_Application_AdvertisingIdentifierCallback(LuaFunction ld, string a1, bool a2, string a3)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            pushValue(l, a3);
            ld.pcall(3, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Passes the Camera as the single argument.
        /// </summary>
        internal static void Lua_UnityEngine_Camera_CameraCallback(LuaFunction ld, UnityEngine.Camera a1)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            ld.pcall(1, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Zero-argument adapter; nothing is pushed between pushTry and pcall.
        /// </summary>
        internal static void Lua_UnityEngine_Canvas_WillRenderCanvases(LuaFunction ld)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            ld.pcall(0, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Zero-argument adapter with the same stack handling as the others.
        /// </summary>
        internal static void Lua_UnityEngine_Events_UnityAction(LuaFunction ld)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            ld.pcall(0, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Pushes one int argument.
        /// </summary>
        internal static void Lua_System_Action_1_int(LuaFunction ld, int a1)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            ld.pcall(1, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Pushes one string argument.
        /// </summary>
        internal static void Lua_System_Action_1_string(LuaFunction ld, string a1)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            ld.pcall(1, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Pushes one GameObject argument.
        /// </summary>
        internal static void Lua_System_Action_1_UnityEngine_GameObject(LuaFunction ld, UnityEngine.GameObject a1)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            ld.pcall(1, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Pushes the int and then the Dictionary as two arguments; how the dictionary appears on
        /// the Lua side depends on pushValue.
        /// </summary>
        internal static void Lua_System_Action_2_int_Dictionary_System_Int32_object_(LuaFunction ld, int a1, System.Collections.Generic.Dictionary<int, object> a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Pushes an int and then a string, in that order.
        /// </summary>
        internal static void Lua_System_Action_2_int_string(LuaFunction ld, int a1, string a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Returns the int comparison result from Lua. For example, with top = 5 the result is read
        /// from slot 6 and lua_settop(l, 4) then drops slot 5 and everything above it.
        /// </summary>
        internal static int Lua_System_Comparison_1_int(LuaFunction ld, int a1, int a2)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            ld.pcall(2, top);
            int ret;
            // The int result is taken from the first slot above top, the same position the other
            // value-returning adapters use.
            checkType(l, top + 1, out ret);
            LuaDLL.lua_settop(l, top - 1);
            return ret;
        }

        /// <summary>
        /// Takes no arguments but returns an int, so pcall is told 0 and the result is still read
        /// from top + 1.
        /// </summary>
        internal static int Lua_System_Func_1_int(LuaFunction ld)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            ld.pcall(0, top);
            int ret;
            checkType(l, top + 1, out ret);
            LuaDLL.lua_settop(l, top - 1);
            return ret;
        }

        /// <summary>
        /// Returns the bool read from the first result slot.
        /// </summary>
        internal static bool Lua_System_Predicate_1_int(LuaFunction ld, int a1)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            ld.pcall(1, top);
            bool ret;
            checkType(l, top + 1, out ret);
            LuaDLL.lua_settop(l, top - 1);
            return ret;
        }

        /// <summary>
        /// Zero-argument adapter; nothing Lua returns is used.
        /// </summary>
        internal static void Lua_DG_Tweening_TweenCallback(LuaFunction ld)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            ld.pcall(0, top);
            LuaDLL.lua_settop(l, top - 1);
        }

        /// <summary>
        /// Passes a string, an int and a char, and reads back a char. That char is taken from top +
        /// 1 before the stack is trimmed, like the other value-returning adapters.
        /// </summary>
        internal static char Lua_UnityEngine_UI_InputField_OnValidateInput(LuaFunction ld, string a1, int a2, char a3)
        {
            IntPtr l = ld.L;
            int top = pushTry(l);
            pushValue(l, a1);
            pushValue(l, a2);
            pushValue(l, a3);
            ld.pcall(3, top);
            char ret;
            checkType(l, top + 1, out ret);
            LuaDLL.lua_settop(l, top - 1);
            return ret;
        }
    }
}
