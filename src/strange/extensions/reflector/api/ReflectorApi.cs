/*
 * Reflection contracts: cached facts about a class's constructor, post-constructors and setters, a
 * binder that looks them up by type, and reflection errors.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace strange.extensions.reflector.api
{
    public interface IReflectedClass
    {
        ConstructorInfo Constructor { get; set; }
        Type[] ConstructorParameters { get; set; }
        /// <summary>
        /// Parameter names are typed as object rather than string.
        /// </summary>
        object[] ConstructorParameterNames { get; set; }
        MethodInfo[] PostConstructors { get; set; }
        ReflectedAttribute[] Setters { get; set; }
        bool PreGenerated { get; set; }
        /// <summary>
        /// Lower-case members mirror the capitalised ones above; both sets are declared, so
        /// implementations must provide each.
        /// </summary>
        ConstructorInfo constructor { get; set; }
        Type[] constructorParameters { get; set; }
        MethodInfo[] postConstructors { get; set; }
        /// <summary>
        /// Pairs each method with one attribute, kept as key-value entries.
        /// </summary>
        KeyValuePair<MethodInfo, Attribute>[] attrMethods { get; set; }
        bool preGenerated { get; set; }
        /// <summary>
        /// Lets callers ask whether a setter exists for a given type.
        /// </summary>
        bool hasSetterFor(Type type);
    }

    public interface IReflectionBinder
    {
        IReflectedClass Get(Type type);
        IReflectedClass Get<T>();
    }

    public enum ReflectionExceptionType
    {
        CANNOT_REFLECT_INTERFACE,
        CANNOT_INJECT_INTO_NONPUBLIC_SETTER,
        LISTENS_TO_MUST_HAVE_INJECTION
    }
}
