// Stand-in for PlayMaker's editor attributes (HutongGames.PlayMaker): they only describe action fields for the inspector; ObjectType also gives the JSON loader the enum type of an FsmEnum field.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>Group an action is listed under.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { Category = category; }
        public string Category { get; }
    }

    /// <summary>Help text of an action or a field.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text) { Text = text; }
        public string Text { get; }
    }

    /// <summary>The field must be filled in.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute
    {
    }

    /// <summary>The target GameObject must carry this component.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public CheckForComponentAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    /// <summary>The type of value an FsmEnum (or object) field holds.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ObjectTypeAttribute : Attribute
    {
        public ObjectTypeAttribute(Type objectType) { ObjectType = objectType; }
        public Type ObjectType { get; }
    }

    /// <summary>Float field edited with a slider between two bounds.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HasFloatSliderAttribute : Attribute
    {
        public HasFloatSliderAttribute(float minValue, float maxValue) { MinValue = minValue; MaxValue = maxValue; }
        public float MinValue { get; }
        public float MaxValue { get; }
    }

    /// <summary>Kinds of inspector hints.</summary>
    public enum UIHint
    {
        FsmName
    }

    /// <summary>Inspector hint for a field.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint) { Hint = hint; }
        public UIHint Hint { get; }
    }
}
