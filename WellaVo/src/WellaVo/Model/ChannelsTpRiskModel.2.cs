/*
 * Holds three take-profit risk values in two parallel sets, one in lots and one in percentages,
 * along with the TPTradeRisk kind that says which set the constructor fills. All six values start
 * at 5.0, so the set that is not chosen keeps that default. The properties are plain get/set with
 * no range checks.
 */
using WellaVo.Model.Enums;
namespace WellaVo.Model
{
	public class ChannelsTpRiskModel
	{
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private TPTradeRisk tradeRiskType;

		public double RiskLotsTP1
		{
			get
			{
				return riskLotsTP1;
			}
			set
			{
				riskLotsTP1 = value;
			}
		}

		public double RiskLotsTP2
		{
			get
			{
				return riskLotsTP2;
			}
			set
			{
				riskLotsTP2 = value;
			}
		}

		public double RiskLotsTP3
		{
			get
			{
				return riskLotsTP3;
			}
			set
			{
				riskLotsTP3 = value;
			}
		}

		public double RiskPercentageTP1
		{
			get
			{
				return riskPercentageTP1;
			}
			set
			{
				riskPercentageTP1 = value;
			}
		}

		public double RiskPercentageTP2
		{
			get
			{
				return riskPercentageTP2;
			}
			set
			{
				riskPercentageTP2 = value;
			}
		}

		public double RiskPercentageTP3
		{
			get
			{
				return riskPercentageTP3;
			}
			set
			{
				riskPercentageTP3 = value;
			}
		}

		public TPTradeRisk TradeRiskType
		{
			get
			{
				return tradeRiskType;
			}
			set
			{
				tradeRiskType = value;
			}
		}

		/// <summary>
		/// The 5.0 default stays on whichever trio the four-argument constructor skips, and on all
		/// six values after the parameterless constructor.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private double riskLotsTP1 = 5.0;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private double riskLotsTP2 = 5.0;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private double riskLotsTP3 = 5.0;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private double riskPercentageTP1 = 5.0;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private double riskPercentageTP2 = 5.0;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private double riskPercentageTP3 = 5.0;

		/// <summary>
		/// Example: (TPTradeRisk.Lots, 1, 2, 3) gives RiskLotsTP1..3 = 1, 2, 3, while
		/// RiskPercentageTP1..3 stay at 5.0.
		/// </summary>
		public ChannelsTpRiskModel(TPTradeRisk tradeRiskType, double riskTp1, double riskTp2, double riskTp3)
		{
			TradeRiskType = tradeRiskType;
			if (tradeRiskType == TPTradeRisk.Lots)
			{
				RiskLotsTP1 = riskTp1;
				RiskLotsTP2 = riskTp2;
				RiskLotsTP3 = riskTp3;
			}
			// This is a separate if, not an else, so a kind other than Lots or Percentage assigns
			// neither trio.
			if (tradeRiskType == TPTradeRisk.Percentage)
			{
				RiskPercentageTP1 = riskTp1;
				RiskPercentageTP2 = riskTp2;
				RiskPercentageTP3 = riskTp3;
			}
		}

		/// <summary>
		/// Leaves TradeRiskType at the enum's zero value and all six risk values at 5.0 until
		/// properties are set.
		/// </summary>
		public ChannelsTpRiskModel()
		{
		}
	}
}
