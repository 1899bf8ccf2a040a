// Stand-in for I2 Localization's TermData (I2.Loc): a term's name, as the inspector arrays hold it.
using System;

namespace I2.Loc
{
	[Serializable]
	public class TermData
	{
		public string Term = "";
	}
}
