/*
 * Exercises the Core's date search condition, its date correlation calculator and its
 * registry-backed settings directly, without opening any window. The tests use a minimal media
 * object whose only metadata, when it is given one, is a date under a test key.
 */
using System;
using System.Configuration;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Xunit;

namespace MediaSurfing2.Tests
{
    /// <summary>
    /// The Core rules that the views and the search window rest on, through the Core's own classes.
    /// </summary>
    public class CoreRulesTests
    {
        const string DateKey = "Test.PhotographingDateTime";

        /// <summary>
        /// Built without a date, the object has no metadata under the key, which gives the
        /// missing-value case.
        /// </summary>
        internal class TestObject : MediaObjectBase
        {
            public TestObject(DateTime taken)
            {
                AddMetadata(new Metadata<DateTime>(DateKey, taken));
            }

            public TestObject()
            {
            }
        }

        [Fact]
        public void DatePeriodConditionKeepsDatesInsideItsInclusiveRange()
        {
            var condition = new DateTimePeriodSearchCondition(DateKey, new DateTime(2020, 1, 10), new DateTime(2020, 1, 20));

            // The end date is inclusive for the whole day: 23:59 on the 20th passes, and midnight
            // on the 21st fails.
            Assert.True(condition.Satisfy(new TestObject(new DateTime(2020, 1, 20, 23, 59, 0))));
            Assert.False(condition.Satisfy(new TestObject(new DateTime(2020, 1, 21))));
            // An object with no date metadata doesn't satisfy an active condition.
            Assert.False(condition.Satisfy(new TestObject()));

            condition.Active = false;
            // An inactive condition lets any date through, even one far outside the range.
            Assert.True(condition.Satisfy(new TestObject(new DateTime(2030, 1, 1))));
        }

        [Fact]
        public void ConditionSaveThenLoadRestoresTheSavedPeriod()
        {
            var condition = new DateTimePeriodSearchCondition(DateKey, new DateTime(2020, 1, 1), new DateTime(2020, 12, 31));
            condition.BeginningDate = new DateTime(2020, 6, 1);
            // Save keeps the June date, Load brings it back over the September one, and
            // LoadDefault returns to the date given to the constructor.
            condition.Save();
            condition.BeginningDate = new DateTime(2020, 9, 1);

            condition.Load();

            Assert.Equal(new DateTime(2020, 6, 1), condition.BeginningDate);
            condition.LoadDefault();
            Assert.Equal(new DateTime(2020, 1, 1), condition.BeginningDate);
        }

        [Fact]
        public void DateCalculatorCountsDaysFromTheReferenceAndRestoresThem()
        {
            var calculator = new DateCorrelationCalculator(DateKey);
            calculator.ReferenceDate = new DateTime(2020, 1, 1);
            calculator.BeginningTimeOfDay = TimeSpan.FromHours(4);

            // Days are counted from the reference date, with each day starting at 04:00. Noon on
            // 10 January is 9 days after 1 January, while 03:00 on the 10th still belongs to the
            // 9th, giving 8. RestoreRawData(9) gives back midnight on the 10th.
            Assert.Equal(9, calculator.Calculate(new TestObject(new DateTime(2020, 1, 10, 12, 0, 0))));
            Assert.Equal(8, calculator.Calculate(new TestObject(new DateTime(2020, 1, 10, 3, 0, 0))));
            Assert.Equal(new DateTime(2020, 1, 10), ((ICorrelationCalculator)calculator).RestoreRawData(9));
        }

        [SettingsGroupName("TestGroup"), SettingsProvider(typeof(RegistrySettingsProvider))]
        class TestSettings : ApplicationSettingsBase
        {
            [UserScopedSetting, DefaultSettingValue("7")]
            public int Number
            {
                get { return (int)this["Number"]; }
                set { this["Number"] = value; }
            }
        }

        [Fact]
        public void RegistrySettingsSurviveANewInstance()
        {
            var settings = new TestSettings();
            // Adding one to whatever is stored makes the saved value differ from the previous
            // run's. Reading it back from a new instance then shows it was persisted, not just
            // held in memory.
            int next = settings.Number + 1;
            settings.Number = next;
            settings.Save();

            Assert.Equal(next, new TestSettings().Number);
        }
    }
}
