using System;

namespace WinPadTrainingApp.Uti
{
    /// <summary>
    /// Corrections for the eq/lt/gt relations between two parameters a (item[0]) and b (item[1]).
    /// Each rule returns the corrected value of the property it is applied to.
    /// </summary>
    public static class RelateCalc
    {
        /// <summary>eq, a changed: b takes a's value.</summary>
        public static readonly Func<double, double, double> eq1 = (a, b) => a;
        /// <summary>eq, b changed: a takes b's value.</summary>
        public static readonly Func<double, double, double> eq2 = (a, b) => b;
        /// <summary>lt, a changed: a may not rise above b.</summary>
        public static readonly Func<double, double, double> lt1 = (a, b) => Math.Min(a, b);
        /// <summary>lt, b changed: b may not fall below a.</summary>
        public static readonly Func<double, double, double> lt2 = (a, b) => Math.Max(a, b);
        /// <summary>gt, a changed: a may not fall below b.</summary>
        public static readonly Func<double, double, double> gt1 = (a, b) => Math.Max(a, b);
        /// <summary>gt, b changed: b may not rise above a.</summary>
        public static readonly Func<double, double, double> gt2 = (a, b) => Math.Min(a, b);

        /// <summary>Clamps value into [min, max].</summary>
        public static readonly Func<double, double, double, double> inRangeFunc = (min, max, value) => Math.Max(min, Math.Min(max, value));

        public static double RelateCorrector(double a, double b, Func<double, double, double> rule)
        {
            return rule(a, b);
        }

        public static double inRange(double min, double max, double value, Func<double, double, double, double> func)
        {
            return func(min, max, value);
        }
    }
}
