/*
 * Pairs a method descriptor with the object it acts on, so the method can be called later without
 * passing the instance again; every call forwards to MethodMember with the stored instance, so
 * null results and exceptions behave the same way there.
 */
using Mapping;
using Native;
using Editors;
namespace Accessors;

public class BoundMethod
{
    private ManagedObject instance;
    private MethodMember method;
    public BoundMethod(ManagedObject instance, MethodMember method)
    {
        SetInstance(instance);
        SetMethod(method);
    }

    public ManagedObject GetInstance() => instance;
    public void SetInstance(ManagedObject value) => instance = value;
    public MethodMember GetMethod() => method;
    public void SetMethod(MethodMember value) => method = value;
    public ObjectValue Invoke(params object[] args) => GetMethod().Invoke(GetInstance(), args);
    public ObjectValue InvokeNoArgs() => GetMethod().InvokeNoArgs(GetInstance());
    public ObjectValue[] InvokeAll(System.Collections.Generic.IEnumerable<object[]> argumentLists) => GetMethod().InvokeAll(GetInstance(), argumentLists);
}
