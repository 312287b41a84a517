/*
 * Extension methods giving the sample (n - 1) standard deviation of a sequence, optionally with
 * its mean.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EzBacktest
{
    static class CalcHelper
    {
        public static double StandardDev(this IEnumerable<double> values)
        {
            double avg;
            return values.StandardDev(out avg);
        }
        public static double StandardDev(this IEnumerable<double> values,out double avg)
        {            
            avg = values.Average();
            // Local copy, since an out parameter cannot be captured by a lambda.
            var _avg = avg;
            return Math.Sqrt(values.Sum(d => (d - _avg) * (d - _avg)) / (values.Count() - 1));
        }
	}
}
