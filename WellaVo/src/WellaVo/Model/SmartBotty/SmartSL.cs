/*
 * Holds mutable state for three parallel slots, TP1 to TP3. Each slot has a decimal partial value,
 * an integer iteration counter and a closed flag. The class has no logic of its own: every
 * property is a plain read-write wrapper over a private field, so callers decide when values
 * change and in what order.
 */
namespace WellaVo.Model.SmartBotty
{
    public class SmartSL
    {
        /// <summary>
        /// Iteration counters start at 1 rather than the int default of 0, while the decimal values
        /// stay 0 and the closed flags stay false until set.
        /// </summary>
        public SmartSL()
        {
            //Basic setup
            SmartSLIteration_TP1 = 1;
            SmartSLIteration_TP2 = 1;
            SmartSLIteration_TP3 = 1;
        }
        private decimal smartPSL_TP1;
        public decimal SmartPartialSL_TP1
        {
            get { return smartPSL_TP1; }
            set { smartPSL_TP1 = value; }
        }
        private decimal smartPSL_TP2;
        public decimal SmartPartialSL_TP2
        {
            get { return smartPSL_TP2; }
            set { smartPSL_TP2 = value; }
        }
        private decimal smartPSL_TP3;
        public decimal SmartPartialSL_TP3
        {
            get { return smartPSL_TP3; }
            set { smartPSL_TP3 = value; }
        }


        private int smartPSLI_TP1;
        public int SmartSLIteration_TP1
        {
            get { return smartPSLI_TP1; }
            set { smartPSLI_TP1 = value; }
        }
        private int smartPSLI_TP2;
        public int SmartSLIteration_TP2
        {
            get { return smartPSLI_TP2; }
            set { smartPSLI_TP2 = value; }
        }
        private int smartPSLI_TP3;
        public int SmartSLIteration_TP3
        {
            get { return smartPSLI_TP3; }
            set { smartPSLI_TP3 = value; }
        }
        /// <summary>
        /// Each flag is independent of its slot's value and counter, and nothing here resets them
        /// together.
        /// </summary>
        private bool isClosed_TP1 = false;
        private bool isClosed_TP2 = false;
        private bool isClosed_TP3 = false;
        public bool SmartSLWasClosed_TP1
        {
            get { return isClosed_TP1; }
            set { isClosed_TP1 = value; }
        }
        public bool SmartSLWasClosed_TP2
        {
            get { return isClosed_TP2; }
            set { isClosed_TP2 = value; }
        }
        public bool SmartSLWasClosed_TP3
        {
            get { return isClosed_TP3; }
            set { isClosed_TP3 = value; }
        }


    }
}
