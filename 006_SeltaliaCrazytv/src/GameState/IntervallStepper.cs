#region Using Directives

using Seltalia.Util.Calculation;

#endregion

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// IntervallStepper für DayTimeData.
    /// </summary>
    public class IntervallStepperDayTimeData : IntervallStepper<DayTimeData>
    {
        /// <summary>
        /// DayTimeCalculator ist für die Minimierung der Schrittweite nötig.
        /// </summary>
        protected DayTimeCalculator calculator;

        /// <summary>
        /// flag, ob nach unten (Standardverhalten bei Feiertagen wenn <code>false</code>)
        /// oder wie in allen anderen table gerundet werden soll.
        /// </summary>
        protected bool forceFloorStep;

        #region Konstruktoren

        /// <summary>
        /// Standard-Konstruktor. sets offset to DayTimeData.Empty
        /// </summary>
        /// <param name="intervall">intervall time</param>
        public IntervallStepperDayTimeData(DayTimeData intervall)
            : this(intervall, DayTimeData.Empty, DayTimeCalculator.StandardCalculator, false)
        {
        }

        /// <summary>
        /// Constructor with Calculator. sets offset to DayTimeData.Empty
        /// </summary>
        /// <param name="intervall">intervall time</param>
        /// <param name="calculator">calculator</param>
        public IntervallStepperDayTimeData(DayTimeData intervall, DayTimeCalculator calculator)
            : this(intervall, DayTimeData.Empty, calculator, false)
        {
        }

        /// <summary>
        /// 2nd constructor
        /// </summary>
        /// <param name="intervall">intervall time</param>
        /// <param name="forceFloorStep">flag, if step should be flooored</param>
        public IntervallStepperDayTimeData(DayTimeData intervall, bool forceFloorStep)
            : this(intervall, DayTimeData.Empty, DayTimeCalculator.StandardCalculator, forceFloorStep)
        {
        }

        /// <summary>
        /// 2nd constructor. uses StandardCalculator
        /// </summary>
        /// <param name="intervall">intervall time</param>
        /// <param name="offset">offset time</param>
        public IntervallStepperDayTimeData(DayTimeData intervall, DayTimeData offset)
            : this(intervall, offset, DayTimeCalculator.StandardCalculator, false)
        {
        }

        /// <summary>
        /// Vollwertiger Konstruktor.
        /// </summary>
        /// <param name="intervall">intervall time</param>
        /// <param name="offset">offset time</param>
        /// <param name="calculator">calculator</param>
        public IntervallStepperDayTimeData(DayTimeData intervall, DayTimeData offset, DayTimeCalculator calculator)
            : this(intervall, offset, calculator, false)
        {
        }

        /// <summary>
        /// Vollwertiger Konstruktor.
        /// </summary>
        /// <param name="intervall">intervall time</param>
        /// <param name="offset">offset time</param>
        /// <param name="calculator">calculator</param>
        /// <param name="forceFloorStep">flag, if step should be flooored</param>
        public IntervallStepperDayTimeData(DayTimeData intervall, DayTimeData offset, DayTimeCalculator calculator,
                                           bool forceFloorStep)
            : base(intervall, offset)
        {
            // The base constructor has already run with interval and offset, so these fields are
            // set only after it. Any base logic that calls GetStep or GetData during construction
            // would see a null calculator.
            this.calculator = calculator;
            this.forceFloorStep = forceFloorStep;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gibt den Schritt für eine gegebene Zeit und Intervall mit Differenz.
        /// </summary>
        /// <param name="data">aktuelle Zeit</param>
        /// <param name="intervall">Intervall zum Schrittweite berechnen</param>
        /// <param name="offset">temporäre Differenz zum Intervall</param>
        /// <param name="step">Schritt der in den out-Parameter geschrieben wird</param>
        /// <param name="accurateStep">Schritt der in den out-Parameter geschrieben wird</param>
        protected override void GetStep(DayTimeData data, ref DayTimeData intervall, ref DayTimeData offset, out int step,
                                        out float accurateStep)
        {
            // The offset is subtracted with the calculator's third flag set, and both sides are
            // turned into minutes, so the ratio is elapsed minutes over interval minutes. For
            // example 135 minutes past the offset with a 60-minute interval gives 2.25.
            accurateStep = (float) calculator.GetMinutes(calculator.Subtract(data, offset, true)) / (float) calculator.GetMinutes(intervall, false);
            // Floor mode truncates toward zero, so 2.75 gives 2 and -0.75 gives 0; otherwise
            // Math.Round is used, which rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            step = forceFloorStep ? (int) accurateStep : (int)System.Math.Round(accurateStep);
        }

        /// <summary>
        /// Gibt die Zeit (inkl. der Differenz) für den angegebenen Schritt und das Intervall zurück.
        /// </summary>
        /// <param name="step">Schritt</param>
        /// <param name="intervall">Intervall zum Schrittweite berechnen</param>
        /// <param name="offset">temporäre Differenz zum Intervall</param>
        /// <param name="position">Position die in den out-Parameter geschrieben wird</param>
        protected override void GetData(int step, ref DayTimeData intervall, ref DayTimeData offset,
                                        out DayTimeData position)
        {
            // Step times interval minutes, turned back into a DayTimeData. For example step 3 with
            // a 30-minute interval gives 90 minutes, which is then added to the offset.
            DayTimeData data = calculator.CreateFromMinutes(step * calculator.GetMinutes(intervall, false));
            position = calculator.Add(offset, data, true);
        }

        /// <summary>
        /// Gibt die Zeit (inkl. der Differenz) für den angegebenen Bruchteil (float) des Schrittes und das Intervall zurück.
        /// </summary>
        /// <param name="accurateStep">akkurater Schritt</param>
        /// <param name="intervall">Intervall zum Schrittweite berechnen</param>
        /// <param name="offset">temporäre Differenz zum Intervall</param>
        /// <param name="position">Position die in den out-Parameter geschrieben wird</param>
        protected override void GetData(float accurateStep, ref DayTimeData intervall,
                                        ref DayTimeData offset, out DayTimeData position)
        {
            // The fractional step is scaled to minutes and rounded before conversion, so 1.5 steps
            // of 45 minutes gives 67.5, which Math.Round makes 68 minutes.
            DayTimeData data = calculator.CreateFromMinutes((int)System.Math.Round(accurateStep * calculator.GetMinutes(intervall, false)));
            // The value is rebuilt from only Day and Time, so anything else the calculator placed
            // in it is not carried into the sum.
            data = new DayTimeData(data.Day, data.Time); // ignore immediate version
            position = calculator.Add(offset, data, true);
        }

        #endregion
    }


    /// <summary>
    /// This differs from the base class only in passing false instead of true as the third argument
    /// to calculator.Add. GetStep is inherited and still subtracts with true, so GetStep and
    /// GetData here do not use the same flag.
    /// </summary>
    public class CorruptIntervallStepperDayTimeData : IntervallStepperDayTimeData
    {
        #region Konstruktoren
        /// <summary>
        /// Standard-Konstruktor. sets offset to DayTimeData.Empty
        /// </summary>
        /// <param name="intervall">intervall time</param>
        public CorruptIntervallStepperDayTimeData(DayTimeData intervall)
            : this(intervall, DayTimeData.Empty, DayTimeCalculator.StandardCalculator, false)
        {
        }

        /// <summary>
        /// Constructor with Calculator. sets offset to DayTimeData.Empty
        /// </summary>
        /// <param name="intervall">intervall time</param>
        /// <param name="calculator">calculator</param>
        public CorruptIntervallStepperDayTimeData(DayTimeData intervall, DayTimeCalculator calculator)
            : this(intervall, DayTimeData.Empty, calculator, false)
        {
        }

        /// <summary>
        /// 2nd constructor
        /// </summary>
        /// <param name="intervall">intervall time</param>
        /// <param name="forceFloorStep">flag, if step should be flooored</param>
        public CorruptIntervallStepperDayTimeData(DayTimeData intervall, bool forceFloorStep)
            : this(intervall, DayTimeData.Empty, DayTimeCalculator.StandardCalculator, forceFloorStep)
        {
        }

        /// <summary>
        /// 2nd constructor. uses StandardCalculator
        /// </summary>
        /// <param name="intervall">intervall time</param>
        /// <param name="offset">offset time</param>
        public CorruptIntervallStepperDayTimeData(DayTimeData intervall, DayTimeData offset)
            : this(intervall, offset, DayTimeCalculator.StandardCalculator, false)
        {
        }

        /// <summary>
        /// Vollwertiger Konstruktor.
        /// </summary>
        /// <param name="intervall">intervall time</param>
        /// <param name="offset">offset time</param>
        /// <param name="calculator">calculator</param>
        public CorruptIntervallStepperDayTimeData(DayTimeData intervall, DayTimeData offset, DayTimeCalculator calculator)
            : this(intervall, offset, calculator, false)
        {
        }

        /// <summary>
        /// Vollwertiger Konstruktor.
        /// </summary>
        /// <param name="intervall">intervall time</param>
        /// <param name="offset">offset time</param>
        /// <param name="calculator">calculator</param>
        /// <param name="forceFloorStep">flag, if step should be flooored</param>
        public CorruptIntervallStepperDayTimeData(DayTimeData intervall, DayTimeData offset, DayTimeCalculator calculator,
                                           bool forceFloorStep)
            : base(intervall, offset)
        {
            // The constructor chains straight to the IntervallStepper base, so it must set the
            // protected fields itself, as the parent's full constructor does.
            this.calculator = calculator;
            this.forceFloorStep = forceFloorStep;
        }

        #endregion

        protected override void GetData(int step, ref DayTimeData intervall, ref DayTimeData offset,
                                        out DayTimeData position)
        {
            DayTimeData data = calculator.CreateFromMinutes(step * calculator.GetMinutes(intervall, false));
            // The offset and step time are added with the flag false, which is the only change
            // from the overridden method.
            position = calculator.Add(offset, data, false);
        }

        protected override void GetData(float accurateStep, ref DayTimeData intervall,
                                        ref DayTimeData offset, out DayTimeData position)
        {
            DayTimeData data = calculator.CreateFromMinutes((int)System.Math.Round(accurateStep * calculator.GetMinutes(intervall, false)));
            data = new DayTimeData(data.Day, data.Time); // ignore immediate version
            // The same rebuild and rounding as the parent, but the addition uses the flag false.
            position = calculator.Add(offset, data, false);
        }
    }
    
    /// <summary>
    /// IntervallStepper für TimeData.
    /// </summary>
    public class IntervallStepperTimeData : IntervallStepper<TimeData>
    {
        /// <summary>
        /// flag, ob nach unten geforced werden soll ( - 0,5min --> -1 bzw. bei einer Stepsize von 1 min 
        /// normalerweise 0).
        /// </summary>
        private bool forceFloorStep;

        /// <summary>
        /// 1st constructor
        /// </summary>
        /// <param name="intervall">intervall time</param>
        public IntervallStepperTimeData(TimeData intervall)
            : this(intervall, TimeData.Midnight, false)
        {
        }

        /// <summary>
        /// 2nd constructor
        /// </summary>
        /// <param name="intervall">intervall time</param>
        /// <param name="offset">offset time</param>
        public IntervallStepperTimeData(TimeData intervall, TimeData offset)
            : this(intervall, offset, false)
        {
        }

        /// <summary>
        /// 2nd constructor
        /// </summary>
        /// <param name="intervall">intervall time</param>
        /// <param name="offset">offset time</param>
        /// <param name="forceFloorStep">flag, ob nach unten geforced werden soll</param>
        public IntervallStepperTimeData(TimeData intervall, TimeData offset, bool forceFloorStep)
            : base(intervall, offset)
        {
            // The field is private here, unlike the DayTimeData stepper, so subclasses cannot
            // change the rounding mode.
            this.forceFloorStep = forceFloorStep;
        }

        /// <summary>
        /// Gibt den Schritt für eine gegebene Zeit und Intervall mit Differenz.
        /// </summary>
        /// <param name="data">aktuelle Zeit</param>
        /// <param name="intervall">Intervall zum Schrittweite berechnen</param>
        /// <param name="offset">temporäre Differenz zum Intervall</param>
        /// <param name="step">Schritt der in den out-Parameter geschrieben wird</param>
        /// <param name="accurateStep">Schritt der in den out-Parameter geschrieben wird</param>
        protected override void GetStep(TimeData data, ref TimeData intervall, ref TimeData offset, out int step,
                                        out float accurateStep)
        {
            // This is plain minute arithmetic with no calculator, so the result can be negative
            // when data lies before the offset. For example 9:00 with an 8:00 offset and 15-minute
            // steps gives 4.0.
            accurateStep = (float)(data.GetMinutes() - offset.GetMinutes()) / (float)intervall.GetMinutes();
            step = forceFloorStep ? (int)accurateStep : (int) System.Math.Round(accurateStep);
            // Both truncation and rounding can give 0 for values just below -0.5, such as -0.9
            // when truncating. This forces step -1 there, so anything more than half a step before
            // the offset never counts as step 0.
            if (accurateStep < -0.5f && step == 0)
                step = -1;
        }

        /// <summary>
        /// Gibt die Zeit (inkl. der Differenz) für den angegebenen Schritt und das Intervall zurück.
        /// </summary>
        /// <param name="step">Schritt</param>
        /// <param name="intervall">Intervall zum Schrittweite berechnen</param>
        /// <param name="offset">temporäre Differenz zum Intervall</param>
        /// <param name="position">Position die in den out-Parameter geschrieben wird</param>
        protected override void GetData(int step, ref TimeData intervall, ref TimeData offset, out TimeData position)
        {
            // The result is built as hour 0 plus total minutes, so whether values past a day or
            // below zero wrap around depends on how TimeData handles them.
            position = new TimeData(0, offset.GetMinutes() + step * intervall.GetMinutes());
        }

        /// <summary>
        /// Gibt die Zeit (inkl. der Differenz) für den angegebenen Bruchteil (float) des Schrittes und das Intervall zurück.
        /// </summary>
        /// <param name="accurateStep">akkurater Schritt</param>
        /// <param name="intervall">Intervall zum Schrittweite berechnen</param>
        /// <param name="offset">temporäre Differenz zum Intervall</param>
        /// <param name="position">Position die in den out-Parameter geschrieben wird</param>
        protected override void GetData(float accurateStep, ref TimeData intervall,
                                        ref TimeData offset, out TimeData position)
        {
            // The fractional step is rounded to whole minutes first, so 0.5 steps of 15 minutes
            // gives 7.5, which Math.Round makes 8 minutes.
            position = new TimeData(0, offset.GetMinutes() + (int)System.Math.Round(accurateStep * intervall.GetMinutes()));
        }
    }
}
