/*
 * Resolves a type in this assembly's manifest module from typemdt plus a fixed offset. It then
 * sets each of that type's public static fields to a delegate of that type, bound to a method
 * resolved from the field's own metadata token plus another offset.
 */
using System;
using System.Reflection;

namespace TokenPatching
{
	internal class ModuleMDTokenPatcher
    {
        internal static Module TargetModule = typeof(ModuleMDTokenPatcher).Assembly.ManifestModule;

        internal static void PatchDelegateFields(Int32 typemdt)
        {
            Type targetType = TargetModule.ResolveType(33554432 + typemdt);

            foreach (FieldInfo field in targetType.GetFields())
            {
                MethodInfo methodInfo = (MethodInfo)TargetModule.ResolveMethod(field.MetadataToken + 100663296);
                field.SetValue(null, Delegate.CreateDelegate(targetType, methodInfo));
            }
        }
        internal delegate void ObjectCallback(Object o);
    }
}
