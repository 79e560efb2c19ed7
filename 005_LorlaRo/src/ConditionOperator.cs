/// <summary>
/// Picks whether conditions combine with logical And or Or.
/// </summary>
public enum ConditionOperator
{
    And,
    Or
}
