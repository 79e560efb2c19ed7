/*
 * Attribute that stores, for a single field, the condition names, the operator joining them and
 * the action to take when they fail. It can be placed only once per field and is inherited by
 * derived classes.
 */
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class ShowIfAttribute : UnityEngine.PropertyAttribute
{
    public ActionOnConditionFail Action { get; private set; }
    public ConditionOperator Operator { get; private set; }
    public string[] Conditions { get; private set; }

    public ShowIfAttribute(ActionOnConditionFail action, ConditionOperator conditionOperator, params string[] conditions)
    {
        this.Action = action;
        this.Operator = conditionOperator;
        this.Conditions = conditions;
    }
}
