/*
 * Converts floats to and from text so that values written with a period decimal separator read
 * back the same under any locale.
 */
using System;
using System.Globalization;
using System.Linq;

namespace ParticleEditor
{
    class PEUtil
    {
        internal static float ParseFloat(string toParse)
        {
            // Empty input counts as zero rather than as an error.
            if (toParse == "")
            {
                return 0;
            }

            float res;

            // this will get around problems with some locales which use commas
            // instead of decimal places
            if (toParse.Contains('.'))
            {
                try
                {
                    // A period forces invariant parsing, so "1.5" gives 1.5 even where the current
                    // culture uses commas.
                    res = Convert.ToSingle(toParse, (System.Globalization.NumberFormatInfo)CultureInfo.InvariantCulture.GetFormat(typeof(NumberFormatInfo)));
                }
                catch (FormatException)
                {
                    // Unparseable text yields NaN instead of throwing, so callers must test with
                    // float.IsNaN.
                    return float.NaN;
                }
            }
            else
            {
                try
                {
                    // Without a period the current culture decides, so "1,5" parses as 1.5 in a
                    // comma-decimal locale.
                    res = Convert.ToSingle(toParse);
                }
                catch (FormatException)
                {
                    return float.NaN;
                }
            }

            return res;
        }

        internal static string FloatToString(float toParse)
        {
           // Invariant output uses a period, which sends the text back through ParseFloat's
           // invariant branch.
           return toParse.ToString((System.Globalization.NumberFormatInfo)CultureInfo.InvariantCulture.GetFormat(typeof(NumberFormatInfo)));
        }
    }
}
