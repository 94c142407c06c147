/*
 * Holds per-take-profit state for three levels, each with a decimal value, an iteration counter
 * and a closed flag.
 */
namespace WellaVo.Model.SmartIxtario;

public class SmartSL
{
    /// <summary>
    /// Iteration counters start at 1, not 0; decimals stay 0 and flags false.
    /// </summary>
    public SmartSL()
    {
        SmartSLIteration_TP1 = 1;
        SmartSLIteration_TP2 = 1;
        SmartSLIteration_TP3 = 1;
    }

    public decimal SmartPartialSL_TP1 { get; set; }

    public decimal SmartPartialSL_TP2 { get; set; }

    public decimal SmartPartialSL_TP3 { get; set; }

    public int SmartSLIteration_TP1 { get; set; }

    public int SmartSLIteration_TP2 { get; set; }

    public int SmartSLIteration_TP3 { get; set; }

    public bool SmartSLWasClosed_TP1 { get; set; }

    public bool SmartSLWasClosed_TP2 { get; set; }

    public bool SmartSLWasClosed_TP3 { get; set; }
}
