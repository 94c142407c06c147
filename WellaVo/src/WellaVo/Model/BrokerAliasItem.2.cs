/*
 * Holds a pair name, its alias and two flags, all of which can be changed after construction.
 */
namespace WellaVo.Model
{
	public class BrokerAliasItem
	{
		private string alias;

		private string pair;

		private bool generatedBySystem;

		private bool exist;

		public string Alias
		{
			get
			{
				return alias;
			}
			set
			{
				alias = value;
			}
		}

		public string Pair
		{
			get
			{
				return pair;
			}
			set
			{
				pair = value;
			}
		}

		public bool GeneratedBySystem
		{
			get
			{
				return generatedBySystem;
			}
			set
			{
				generatedBySystem = value;
			}
		}

		public bool Exist
		{
			get
			{
				return exist;
			}
			set
			{
				exist = value;
			}
		}

		/// <summary>
		/// The parameter order is pair then alias, the reverse of the assignments below. Omitted
		/// flags default to GeneratedBySystem false and Exist true.
		/// </summary>
		public BrokerAliasItem(string pair, string alias, bool generatedBySystem = false, bool exist = true)
		{
			Alias = alias;
			Pair = pair;
			GeneratedBySystem = generatedBySystem;
			Exist = exist;
		}
	}
}
