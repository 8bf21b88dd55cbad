/// <summary>How a licence's evaluation time (Evaluation_Time) is counted: in days or in minutes of use.</summary>
public enum EvaluationType
{
    Trial_Days,
    Runtime_Minutes
}
