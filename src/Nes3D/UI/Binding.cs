using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Nes3D.Engine3D;
using UnityEngine;
using UnityEngine.UI;

namespace Nes3D.UI
{
    /// <summary>
    /// Ties panel controls to one Pattern3D member found by name. defSync pairs one control with
    /// the member; inputFieldAndVector pairs InputField[3] with a Vector3; inputFieldAndMatrix pairs
    /// InputField[3][n] with a Vector3[n], field [axis][i] holding v[i][axis].
    /// Each control is a cell. A cell whose value differs across the selection is mixed: an object
    /// named like the mask is shown over its control, and a masked Sync does not write it to a
    /// pattern until the user edits the control.
    /// </summary>
    public class Binding
    {
        public const int defSync = 0;
        public const int inputFieldAndVector = 1;
        public const int inputFieldAndMatrix = 2;

        readonly object target;
        readonly string property;
        readonly Member field;
        readonly int type;
        readonly GameObject mask;

        Cell[] cells;
        bool syncing;

        class Cell
        {
            public Component control;
            public Member value;
            public int axis, index;
            public bool mixed;
            public GameObject mask;
        }

        public Binding(object target, string property = "text", string field = null, int type = defSync,
            GameObject mask = null, BindingFlags flags = BindingFlags.Public | BindingFlags.Instance)
        {
            this.target = target;
            this.property = property;
            this.type = type;
            this.mask = mask;
            this.field = Member.Find(typeof(Pattern3D), field, flags);
            if (this.field == null)
                throw new ArgumentException("Pattern3D has no member " + field);
        }

        public void DetectMask(List<Pattern3D> selection)
        {
            if (mask == null) return;
            foreach (var c in Cells)
            {
                bool mixed = false;
                for (int i = 1; i < selection.Count && !mixed; i++)
                    mixed = !Equals(Read(selection[0], c), Read(selection[i], c));
                SetMixed(c, mixed);
            }
        }

        /// <summary>
        /// toPattern writes the controls into the pattern, otherwise the controls show the
        /// pattern. With maskEnable mixed cells are not written; without it every cell is and a
        /// shown value clears the mask.
        /// </summary>
        public void Sync(bool toPattern, Pattern3D pattern3D, bool maskEnable)
        {
            foreach (var c in Cells)
            {
                if (toPattern)
                {
                    if (maskEnable && c.mixed) continue;
                    // Text that does not parse yet ("", "-") leaves the pattern as it was.
                    var v = Convert(c.value.Get(c.control), type == defSync ? field.Type : typeof(float));
                    if (v != null) Write(pattern3D, c, v);
                }
                else
                {
                    syncing = true;
                    try { c.value.Set(c.control, Convert(Read(pattern3D, c), c.value.Type)); }
                    finally { syncing = false; }
                    if (!maskEnable) SetMixed(c, false);
                }
            }
        }

        Cell[] Cells
        {
            get
            {
                if (cells != null) return cells;
                var list = new List<Cell>();
                if (type == defSync)
                    list.Add(NewCell((Component)target, property, 0, 0));
                else
                {
                    var got = Member.Find(target.GetType(), property, BindingFlags.Public | BindingFlags.Instance).Get(target);
                    var rows = type == inputFieldAndVector ? null : (InputField[][])got;
                    for (int axis = 0; axis < 3; axis++)
                    {
                        if (rows == null)
                            list.Add(NewCell(((InputField[])got)[axis], "text", axis, 0));
                        else
                            for (int i = 0; i < rows[axis].Length; i++)
                                list.Add(NewCell(rows[axis][i], "text", axis, i));
                    }
                }
                return cells = list.ToArray();
            }
        }

        Cell NewCell(Component control, string name, int axis, int index)
        {
            var c = new Cell { control = control, value = Member.Find(control.GetType(), name, BindingFlags.Public | BindingFlags.Instance), axis = axis, index = index };
            if (c.value == null)
                throw new ArgumentException(control.GetType().Name + " has no member " + name);
            // Editing a mixed control makes its value the one to apply.
            if (control is InputField f) f.onValueChanged.AddListener(_ => Edited(c));
            else if (control is Toggle t) t.onValueChanged.AddListener(_ => Edited(c));
            else if (control is Dropdown d) d.onValueChanged.AddListener(_ => Edited(c));
            return c;
        }

        void Edited(Cell c)
        {
            if (!syncing) SetMixed(c, false);
        }

        void SetMixed(Cell c, bool mixed)
        {
            c.mixed = mixed;
            if (mask == null) return;
            if (c.mask == null && mixed)
            {
                c.mask = new GameObject(mask.name);
                c.mask.transform.parent = c.control.transform;
            }
            if (c.mask != null) c.mask.SetActive(mixed);
        }

        object Read(Pattern3D p, Cell c)
        {
            var v = field.Get(p);
            if (type == inputFieldAndVector)
                return Axis((Vector3)v, c.axis);
            if (type == inputFieldAndMatrix)
            {
                var m = (Vector3[])v;
                return m != null && c.index < m.Length ? Axis(m[c.index], c.axis) : 0f;
            }
            return v;
        }

        void Write(Pattern3D p, Cell c, object v)
        {
            if (type == inputFieldAndVector)
                field.Set(p, SetAxis((Vector3)field.Get(p), c.axis, (float)v));
            else if (type == inputFieldAndMatrix)
            {
                // A fresh array, so patterns sharing one array are not changed together.
                var m = (Vector3[])field.Get(p) ?? new Vector3[0];
                var copy = new Vector3[Math.Max(m.Length, c.index + 1)];
                Array.Copy(m, copy, m.Length);
                copy[c.index] = SetAxis(copy[c.index], c.axis, (float)v);
                field.Set(p, copy);
            }
            else
                field.Set(p, v);
        }

        static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        static Vector3 SetAxis(Vector3 v, int axis, float x)
        {
            if (axis == 0) v.x = x; else if (axis == 1) v.y = x; else v.z = x;
            return v;
        }

        /// <summary>
        /// Converts between int, float, bool, string and enums; null when text does not parse.
        /// </summary>
        static object Convert(object v, Type to)
        {
            if (v == null || to.IsInstanceOfType(v)) return v;
            if (to == typeof(string)) return System.Convert.ToString(v, CultureInfo.InvariantCulture);
            var t = to.IsEnum ? typeof(int) : to;
            try
            {
                v = System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                return null;
            }
            return to.IsEnum ? Enum.ToObject(to, v) : v;
        }

        /// <summary>
        /// A field or a property, read and written alike.
        /// </summary>
        class Member
        {
            FieldInfo f;
            PropertyInfo p;

            public Type Type { get { return f != null ? f.FieldType : p.PropertyType; } }

            public static Member Find(Type type, string name, BindingFlags flags)
            {
                if (name == null) return null;
                var f = type.GetField(name, flags);
                var p = f == null ? type.GetProperty(name, flags) : null;
                return f == null && p == null ? null : new Member { f = f, p = p };
            }

            public object Get(object o) { return f != null ? f.GetValue(o) : p.GetValue(o); }

            public void Set(object o, object v)
            {
                if (f != null) f.SetValue(o, v); else p.SetValue(o, v);
            }
        }
    }
}
