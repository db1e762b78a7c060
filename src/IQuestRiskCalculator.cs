/*
 * Contract that maps a knight to a floating-point quest risk value.
 */
using model;

public interface IQuestRiskCalculator
{
    float GetRisk(IKnight kina);
}
