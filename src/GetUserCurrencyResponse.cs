/*
 * Runs the base load, then reads the "currencies" field into Currencies; only the base result is
 * returned.
 */
using System.Collections.Generic;

namespace BirdCage
{
	public class GetUserCurrencyResponse : BirdCageWebResponse
	{
		public List<Currency> Currencies;

		public override bool Load(object obj)
		{
			bool loaded = base.Load(obj);
			Currencies = Read<List<Currency>>("currencies");
			return loaded;
		}
	}
}
