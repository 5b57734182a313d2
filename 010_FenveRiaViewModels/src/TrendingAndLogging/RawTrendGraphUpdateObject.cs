/*
 * Pairs a trend item with raw values keyed by timestamp, for updating its graph.
 */
using System;
using System.Collections.Generic;

namespace FenveRia.ViewModels.TrendingAndLogging
{
	public class RawTrendGraphUpdateObject
	{
		public TrendItem ItemToUpdate;
		public Dictionary<DateTime, double> TrendData;
	}
}
