/*
 * Stand-in for the engine classes of a Unity game that Editors/UnityObject.cs maps (namespace
 * UnityEngine): plain classes the tool's requests run on inside the "game" (this process).
 */
namespace UnityEngine
{
    public class Object
    {
        public string name;

        public override string ToString() => name;
    }

    public class Component : Object
    {
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }
}
