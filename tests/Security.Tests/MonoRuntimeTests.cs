/*
 * Tests binding wrapper classes to classes running in a Mono runtime. ClassBinder subclasses
 * declare fields, properties and methods through attributes, BuildClassDescriptor turns them into
 * descriptors, and Bind resolves the descriptors against the runtime. The constructor pins a fresh
 * Player and points the wrapper at it, so tests read, write and call through the wrapper and then
 * check the real object. Later tests open editor and toggle windows and check their check boxes
 * and status text. The last test checks the primitive type reported for a static field.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Accessors;
using App.Bindings;
using App.Codegen;
using Editors;
using Lib.Hack.Native.Mono;
using Mapping;
using Native;
using Xunit;

namespace Security.Tests.Game
{
    /// <summary>A class of the "game", whose objects live in the running Mono.</summary>
    public class Player : UnityEngine.Behaviour
    {
        /// <summary>
        /// These starting values are what the tests read back: count 3, hp 50, title "hero", scores
        /// 1 to 3, and items named "a" and "b".
        /// </summary>
        public static int count = 3;
        public int hp = 50;
        public string title = "hero";
        public int[] scores = { 1, 2, 3 };
        public UnityEngine.Object[] items = { new UnityEngine.Object { name = "a" }, new UnityEngine.Object { name = "b" } };

        public float Speed { get; set; } = 1.5f;

        public int Heal(int amount) => hp += amount;

        public string Greet(string who) => "hi " + who;

        public Player Nobody() => null;

        public void Fail() => throw new InvalidOperationException("broken");

        public class Pouch
        {
            public int gold = 7;
        }
    }
}

namespace Security.Tests
{
    [ClassMapping(Name = "Player", Namespace = "Security.Tests.Game")]
    public class PlayerObject : ClassBinder
    {
        /// <summary>
        /// The descriptor is built once per type from this class's attributes and shared by every
        /// instance.
        /// </summary>
        public static readonly ClassDescriptor Descriptor = BuildClassDescriptor(typeof(PlayerObject));

        public override ClassDescriptor GetClassDescriptor() => Descriptor;

        /// <summary>
        /// The getter bodies only return placeholders. The tests reach the Mono members through the
        /// descriptor's fields and properties, looked up by the names in the attributes.
        /// </summary>
        [PropertyBinding(Name = "count", Static = true)] public int Count => 0;
        [PropertyBinding(Name = "hp")] public int Hp => 0;
        [PropertyBinding(Name = "title")] public string Title => null;
        [PropertyBinding(Name = "scores")] public int[] Scores => null;
        [PropertyBinding(Name = "items")] public object Items => null;
        /// <summary>
        /// Without a Name, this maps to the Mono property Speed, which is the descriptor's only
        /// property.
        /// </summary>
        [PropertyName] public float Speed => 0;

        [MethodBinding] public ObjectValue Heal(int amount) => InvokeMethod(nameof(Heal), amount);
        [MethodBinding] public ObjectValue Greet(string who) => InvokeMethod(nameof(Greet), who);
        [MethodBinding] public ObjectValue Nobody() => Call(nameof(Nobody));
        [MethodBinding] public ObjectValue Fail() => Call(nameof(Fail));
    }

    [ClassMapping(Name = "Player", Namespace = "Security.Tests.Game")]
    public class HeroObject : PlayerObject
    {
        /// <summary>
        /// This descriptor's Parent is PlayerObject's descriptor, as a later test asserts.
        /// </summary>
        public static readonly new ClassDescriptor Descriptor = BuildClassDescriptor(typeof(HeroObject));
    }

    /// <summary>
    /// Namepath names the outer class, so this maps the nested class Player.Pouch.
    /// </summary>
    [ClassMapping(Name = "Pouch", Namepath = "Player", Namespace = "Security.Tests.Game")]
    public class PouchObject : ClassBinder
    {
        public static readonly ClassDescriptor Descriptor = BuildClassDescriptor(typeof(PouchObject));

        public override ClassDescriptor GetClassDescriptor() => Descriptor;

        [PropertyBinding(Name = "gold")] public int Gold => 0;
    }

    public class MonoRuntimeTests
    {
        readonly MonoRuntime runtime = new MonoRuntime();
        readonly Game.Player player = new Game.Player();
        readonly PlayerObject obj = new PlayerObject();

        public MonoRuntimeTests()
        {
            // The descriptor must be bound to the runtime before any member is used. The handle
            // then points the wrapper at the pinned player.
            PlayerObject.Descriptor.Bind(runtime);
            obj.SetDomain(runtime);
            obj.SetHandle(MonoExports.Pin(player));
        }

        /// <summary>
        /// Single throws when no field, or more than one, has the name.
        /// </summary>
        FieldMember Field(string name) => PlayerObject.Descriptor.GetFields().Single(f => ((NamedMember)f).GetName() == name);

        [Fact]
        public void F1_fields_properties_and_methods_by_name()
        {
            Assert.Equal(50, Field("hp").ReadNullable<int>(obj));
            Field("hp").WriteValue(obj, 70);
            Assert.Equal(70, player.hp);
            Assert.Equal(3, Field("count").ReadNullable<int>(obj));
            var speed = PlayerObject.Descriptor.GetProperties().Single();
            Assert.Equal(1.5f, speed.ReadNullable<float>(obj));
            speed.WriteValue(obj, 2.5f);
            Assert.Equal(2.5f, player.Speed);

            // hp was set to 70 above, so Heal(5) returns 75 and the next call with 1 returns 76.
            Assert.Equal(75, obj.Heal(5).ToValue<int>());
            Assert.Equal(76, obj.BindMethod(nameof(obj.Heal)).Invoke(1).ToValue<int>());
            Assert.Equal("hi bob", obj.Greet("bob").GetStringValue());
            Field("title").WriteValue(obj, "king");
            Assert.Equal("king", player.title);
        }

        [Fact]
        public void F1_value_properties_convert_to_the_members_type()
        {
            Assert.Equal(50, new FieldValueProperty(() => obj, Field("hp"), typeof(int)).Value);
            Assert.Equal("hero", new FieldValueProperty(() => obj, Field("title"), typeof(string)).Value);
            Assert.Equal(1.5f, new PropertyValueProperty(() => obj, PlayerObject.Descriptor.GetProperties().Single(), typeof(float)).Value);
        }

        [Fact]
        public void F4_a_number_entry_over_an_int_field_writes_the_number_typed()
        {
            // Pressing Enter commits the entry's 120 through the store, which writes it to hp as
            // an int.
            var entry = new App.Codegen.NumericField("hp") { Store = new FieldValueProperty(() => obj, Field("hp"), typeof(int)) };
            entry.NumericInput.Value = 120;
            entry.OnKeyDown(null, new KeyEventArgs(Keys.Enter));
            Assert.Equal(120, player.hp);

            var status = new FieldValueProperty(() => obj, Field("hp"), typeof(PropertyGridTests.Status));
            // With the enum as the member type, both an int and an enum value are written as the
            // field's int. The assert shows Slow stores 4.
            status.Value = 2;
            Assert.Equal(2, player.hp);
            status.Value = PropertyGridTests.Status.Slow;
            Assert.Equal(4, player.hp);
            Assert.Equal(PropertyGridTests.Status.Slow, status.Value);
        }

        [Fact]
        public void F2_arrays_of_values_and_objects_read_and_write()
        {
            var scores = Field("scores").ReadNullable(obj).ToValueArray<int>();
            Assert.Equal(3, scores.Count());
            Assert.Equal(2, scores.GetElement(1));
            // An index of -1 reads the last element.
            Assert.Equal(3, scores.GetElement<int>(-1));
            scores.SetElement(1, 9);
            Assert.Equal(9, player.scores[1]);

            var items = Field("items").ReadNullable(obj).ToObjectArray<ClassObject>();
            // The element's handle resolves back to the same managed object that is in the
            // player's array.
            Assert.Same(player.items[1], MonoExports.Target(((Native.NativeObject)items.GetElement(1)).Handle()));
            // A new pinned object is wrapped and stored as element 0, replacing "a" with "c".
            var swap = new ClassObject(runtime, null, MonoExports.Pin(new UnityEngine.Object { name = "c" }));
            items.SetElement(0, swap);
            Assert.Equal("c", player.items[0].name);
        }

        [Fact]
        public void Errors_and_null_results_of_calls()
        {
            // The game method's exception comes back as a BuildException whose message ends with
            // the original message.
            var e = Assert.Throws<BuildException>(() => obj.Fail());
            Assert.EndsWith("broken", e.Message);
            Assert.Null(obj.Nobody());
            // A call to a method name that doesn't exist returns null instead of throwing.
            Assert.Null(obj.InvokeMethod("Missing"));
            var unknown = new ClassDescriptor { Name = "Nowhere" };
            // Binding a class the runtime lacks does not throw. Only ThrowIfUnbound reports it.
            unknown.Bind(runtime);
            Assert.Throws<InvalidOperationException>(() => unknown.ThrowIfUnbound());
        }

        [Fact]
        public void F3_class_binder_builds_descriptors_from_attributes_with_their_parent_and_nested_classes()
        {
            var d = PlayerObject.Descriptor;
            Assert.Equal("Player", d.Name);
            // A mapping without a Name takes the class's own name.
            Assert.Equal(nameof(UnityBehaviour), UnityBehaviour.Descriptor.Name);
            // Fields appear in declaration order, and the static count is first.
            Assert.Equal(new[] { "count", "hp", "title", "scores", "items" }, d.GetFields().Select(f => ((NamedMember)f).GetName()));
            Assert.True(d.GetFields()[0].IsStatic());
            // Methods are looked up by name and parameter count, so Heal with two parameters is
            // not found.
            Assert.Equal(1, d.FindMethod("Heal", 1).GetParameterCount());
            Assert.Null(d.FindMethod("Heal", 2));

            Assert.Same(d, HeroObject.Descriptor.Parent);
            PouchObject.Descriptor.Bind(runtime);
            var pouch = new PouchObject();
            pouch.SetDomain(runtime);
            pouch.SetHandle(MonoExports.Pin(new Game.Player.Pouch()));
            Assert.Equal(7, PouchObject.Descriptor.GetFields().Single().ReadNullable<int>(pouch));
        }

        /// <summary>
        /// Windows with no content, used to check the status text each window shows when open.
        /// </summary>
        class Data : DataEditorFormBase { protected override void BuildContent() { } }

        class Editor : EditorFormBase { protected override void BuildContent() { } }

        class ToggleEditor : EditorFormBase
        {
            public readonly NamedItem God = new NamedItem("god", "God mode");

            protected override void BuildContent()
            {
                using (new TabPageDialog("t", "T").Scope)
                    AddItems(new[] { God }, 2);
            }
        }

        /// <summary>
        /// Builds one check box for each toggle, including the linked Clip nested under Ammo. The
        /// Always item, made with true as its fourth argument, gets no box.
        /// </summary>
        class Toggles : LayoutBuilder
        {
            public readonly NamedItem God = new NamedItem("god", "God mode", "never dies");
            public readonly DataItem Ammo = new DataItem("ammo", "Ammo", null, false, new LinkedItem("clip", "Clip"));

            protected override void BuildContent()
            {
                using (new TabPageDialog("t", "T").Scope)
                    AddItems(new[] { God, Ammo, new NamedItem("always", "Always", null, true) }, 2);
            }
        }

        /// <summary>
        /// Opens the window's form, shows it and pumps messages once so its controls and status
        /// text are in place.
        /// </summary>
        static Form Show(App.Controls2.ConfigForm window)
        {
            var form = window.Open();
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void F4_data_and_mono_editor_windows_open_attached()
        {
            var editor = new Editor();
            using (var form = Show(editor))
                Assert.Contains(DialogDriver.Descendants(form), c => c.Text == "#314 #461 p");
            Assert.NotNull(editor.Runtime);
            using (var form = Show(new Data()))
                Assert.Contains(DialogDriver.Descendants(form), c => c.Text == "#314  p");
        }

        [Fact]
        public void F4_a_toggle_clicked_in_a_mono_editor_window_changes_its_item()
        {
            var window = new ToggleEditor();
            using (Show(window))
            {
                // OnClick is protected, so it is invoked through reflection to click the box
                // without a mouse.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window.God.GetCheckBox(), new object[] { EventArgs.Empty });
                Assert.True(window.God.GetChecked());
            }
        }

        [Fact]
        public void C7_toggles_get_a_check_box_each_with_nested_items_and_clicks_change_them()
        {
            var window = new Toggles();
            using (var form = Show(window))
            {
                var boxes = DialogDriver.Descendants(form).OfType<Annotations.ButtonCheckBox>().ToArray();
                Assert.Equal(new[] { "God mode", "Ammo", "Clip" }, boxes.Select(b => b.Text));
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window.God.GetCheckBox(), new object[] { EventArgs.Empty });
                Assert.True(window.God.GetChecked());
                // The click checks only the item whose box was clicked.
                Assert.False(window.Ammo.GetChecked());
            }
        }

        [Fact]
        public void C7_a_toggle_window_shows_attached()
        {
            using (var form = Show(new Toggles()))
                Assert.Contains(DialogDriver.Descendants(form), c => c.Text == "#314  p");
        }

        class Record : Native.NativeObject
        {
            public static readonly ValueField<ushort> Id = new ValueField<ushort>();
            public static int Plain = 1;
        }

        [Fact]
        public void F5_prints_the_primitive_behind_a_static_field_and_refuses_other_types()
        {
            // Console output is captured to read what CheckStaticField prints. The original writer
            // is restored in finally so later tests write to the real console.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                PrimitiveNames.CheckStaticField(typeof(Record), nameof(Record.Id));
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal("#218", output.ToString().Trim());
            // A type that is not a native object is refused with ArgumentException, and an unknown
            // field name with MissingMemberException.
            Assert.Throws<ArgumentException>(() => PrimitiveNames.CheckStaticField(typeof(string), "Length"));
            Assert.Throws<MissingMemberException>(() => PrimitiveNames.CheckStaticField(typeof(Record), "None"));
        }
    }
}
