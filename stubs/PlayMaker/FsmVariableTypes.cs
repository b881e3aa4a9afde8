// Stand-in for PlayMaker's variable types (HutongGames.PlayMaker): a value that an action field holds either literally or by naming one of its FSM's variables.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Base of the FSM variable types. An action field set with UseVariable and a Name is bound,
    /// when its FSM initialises, to the FSM variable of that name (the field then refers to the
    /// variable itself). UseVariable without a Name means "None".
    /// </summary>
    public abstract class NamedVariable
    {
        public string Name { get; set; }

        public bool UseVariable { get; set; }

        /// <summary>True when the field was set to use a variable but none was chosen.</summary>
        public bool IsNone
        {
            get { return UseVariable && string.IsNullOrEmpty(Name); }
        }

        /// <summary>The value as an object, for the JSON loader.</summary>
        internal abstract object RawValue { get; set; }

        public override string ToString()
        {
            object value = RawValue;
            return value == null ? "" : value.ToString();
        }
    }

    public class FsmInt : NamedVariable
    {
        public FsmInt() { }
        public FsmInt(string name) { Name = name; }

        public int Value { get; set; }

        internal override object RawValue { get { return Value; } set { Value = Convert.ToInt32(value); } }

        public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
    }

    public class FsmFloat : NamedVariable
    {
        public FsmFloat() { }
        public FsmFloat(string name) { Name = name; }

        public float Value { get; set; }

        internal override object RawValue { get { return Value; } set { Value = Convert.ToSingle(value); } }

        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    public class FsmBool : NamedVariable
    {
        public FsmBool() { }
        public FsmBool(string name) { Name = name; }

        public bool Value { get; set; }

        internal override object RawValue { get { return Value; } set { Value = Convert.ToBoolean(value); } }

        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
    }

    public class FsmString : NamedVariable
    {
        private string _value = "";

        public FsmString() { }
        public FsmString(string name) { Name = name; }

        public string Value { get { return _value; } set { _value = value; } }

        internal override object RawValue { get { return Value; } set { Value = (string)value; } }

        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
    }

    public class FsmVector3 : NamedVariable
    {
        public FsmVector3() { }
        public FsmVector3(string name) { Name = name; }

        public Vector3 Value { get; set; }

        internal override object RawValue { get { return Value; } set { Value = (Vector3)value; } }

        public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3 { Value = value }; }
    }

    /// <summary>An enum value of any enum type; EnumType follows the value assigned.</summary>
    public class FsmEnum : NamedVariable
    {
        private Enum _value;

        public FsmEnum() { }
        public FsmEnum(string name) { Name = name; }

        /// <summary>A variable of the given enum type holding its zero value.</summary>
        public FsmEnum(string name, Type enumType)
        {
            Name = name;
            EnumType = enumType;
            _value = (Enum)Enum.ToObject(enumType, 0);
        }

        public Type EnumType { get; set; }

        public Enum Value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (value != null)
                {
                    EnumType = value.GetType();
                }
            }
        }

        internal override object RawValue { get { return Value; } set { Value = (Enum)value; } }
    }

    public class FsmGameObject : NamedVariable
    {
        public FsmGameObject() { }
        public FsmGameObject(string name) { Name = name; }

        public GameObject Value { get; set; }

        internal override object RawValue { get { return Value; } set { Value = (GameObject)value; } }

        public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
    }

    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    /// <summary>
    /// A GameObject that is the FSM's owner unless another is specified. When the FSM initialises,
    /// a UseOwner field gets GameObject.Value set to the owner, so actions may read either
    /// GameObject.Value or Fsm.GetOwnerDefaultTarget.
    /// </summary>
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }

        public FsmGameObject GameObject { get; set; }
    }
}
