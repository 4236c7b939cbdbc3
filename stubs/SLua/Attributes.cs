// Stand-in for the SLua library (the Lua binding), handing the Lua work on to KeraLua: the marker
// attributes the project's classes and generated wrappers carry.
using System;

namespace SLua
{
    [AttributeUsage(AttributeTargets.All)]
    public class CustomLuaClassAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DoNotToLuaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
