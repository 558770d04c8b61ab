/*
 * Maps three UnityEngine classes to wrapper types. Each static constructor builds its descriptor
 * from the class's attributes once. Each wrapper method looks up a target method by a name from
 * the string table, calls it on this object, and wraps the returned pointer. Any step that finds
 * no descriptor, method or result gives null.
 */
using Accessors;
using Mapping;
using Native;
using Resources;
namespace Editors
{
    [ClassMapping(Namespace = "UnityEngine")]
    public class UnityObject : ClassBinder
    {
        public static readonly ClassDescriptor Descriptor;
        public override ClassDescriptor GetClassDescriptor() => Descriptor;

        static UnityObject()
        {
            Descriptor = BuildClassDescriptor(typeof(UnityObject));
        }
        [MethodBinding]
        public UnityObject Create(ManagedObject argument) => Descriptor?.FindMethod(StringTable.GetString445(), -1)?.Invoke(this, argument)?.ToManagedObject<UnityObject>();
        [MethodBinding]
        public ClassObject CreateObject(ManagedObject argument) => Descriptor?.FindMethod(StringTable.GetString446(), -1)?.Invoke(this, argument)?.ToManagedObject<ClassObject>();
    }
    [ClassMapping(Namespace = "UnityEngine")]
    public class UnityComponent : ClassBinder
    {
        public static readonly ClassDescriptor Descriptor;
        public override ClassDescriptor GetClassDescriptor() => Descriptor;

        static UnityComponent()
        {
            Descriptor = BuildClassDescriptor(typeof(UnityComponent));
        }
        [MethodBinding]
        public ClassObject CreateComponent(ManagedObject argument) => Descriptor?.FindMethod(StringTable.GetString125(), -1)?.Invoke(this, argument)?.ToManagedObject<ClassObject>();
    }
    [ClassMapping(Namespace = "UnityEngine")]
    public class UnityBehaviour : ClassBinder
    {
        public static readonly ClassDescriptor Descriptor;
        public override ClassDescriptor GetClassDescriptor() => Descriptor;

        static UnityBehaviour()
        {
            Descriptor = BuildClassDescriptor(typeof(UnityBehaviour));
        }

        [MethodBinding(Name = "ToString")]
        public ClassObject CallToString() => Descriptor?.FindMethod(StringTable.GetString447(), -1)?.InvokeNoArgs(this)?.ToManagedObject<ClassObject>();
    }
}
