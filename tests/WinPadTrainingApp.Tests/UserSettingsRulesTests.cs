/*
 * Tests the value rules of the UserSettingsDataModel instance. Corner values are clamped to their
 * min and max, and eq, lt and gt relations for the current mode correct their partners. Power unit
 * switches convert values and limits, whether called directly or sent through the MVVM Light
 * messenger. The constructor resets the shared instance before each test to mode M01 with no
 * relations, power limits 1 to 100 and speed limits 0.1 to 2.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using WinPadTrainingApp.Model;
using Xunit;

namespace WinPadTrainingApp.Tests
{
    public class UserSettingsRulesTests
    {
        private readonly UserSettingsDataModel data = UserSettingsDataModel.Instance;

        public UserSettingsRulesTests()
        {
            data.CurrMode = TrainingMode.M01;
            // An empty Relation, so clamping is seen without partner corrections.
            data.Relationships = new Dictionary<string, Relation> { { "M01", new Relation() } };
            data.PowerInUsed = data.PowerOutUsed = data.SpeedInUsed = data.SpeedOutUsed = true;
            data.ElasticUsed = data.ResistanceUsed = false;
            data.TopLeftMinValue = data.TopRightMinValue = 1;
            data.TopLeftMaxValue = data.TopRightMaxValue = 100;
            data.BottomLeftMinValue = data.BottomRightMinValue = 0.1;
            data.BottomLeftMaxValue = data.BottomRightMaxValue = 2;
            data.powerIn = data.powerOut = 10;
            data.speedIn = data.speedOut = 1;
        }

        /// <summary>
        /// Builds one relation pair in the list-of-lists shape Relation uses.
        /// </summary>
        private static List<List<string>> Pair(string a, string b)
        {
            return new List<List<string>> { new List<string> { a, b } };
        }

        [Fact]
        public void ValuesAreClampedToTheCornerRange()
        {
            data.powerIn = 150;
            // 150 is clamped to the top-left maximum of 100, and TopLeftValue shows it with one
            // decimal.
            Assert.Equal(100, data.powerIn);
            Assert.Equal("100.0", data.TopLeftValue);
            data.speedOut = 0;
            // 0 is raised to the bottom minimum of 0.1.
            Assert.Equal(0.1, data.speedOut);
        }

        [Fact]
        public void RelationsCorrectTheirPartners()
        {
            data.Relationships["M01"] = new Relation { eq = Pair("powerIn", "powerOut"), lt = Pair("speedIn", "speedOut") };

            data.powerIn = 30;
            // eq copies the new value to its partner in either direction.
            Assert.Equal(30, data.powerOut);
            data.powerOut = 42;
            Assert.Equal(42, data.powerIn);

            // lt: the changed value is pulled back, its partner stays.
            data.speedOut = 1.5;
            data.speedIn = 1.8;
            // 1.8 would pass speedOut 1.5, so speedIn comes back to 1.5; equal values meet lt.
            Assert.Equal(1.5, data.speedIn);
            data.speedOut = 1.2;
            // 1.2 is below speedIn 1.5, so speedOut returns to 1.5.
            Assert.Equal(1.5, data.speedOut);

            data.Relationships["M01"] = new Relation { gt = Pair("speedIn", "speedOut") };
            data.speedIn = 0.5;
            // gt turns the rule round: speedIn 0.5 is below speedOut 1.5 and is raised to 1.5.
            Assert.Equal(1.5, data.speedIn);
        }

        [Fact]
        public void UnitChangeConvertsValuesAndLimits()
        {
            Assert.True(data.Settings.PowerUnit);
            data.Relationships["M01"] = new Relation { eq = Pair("powerIn", "powerOut") };
            data.powerIn = 10;

            data.PowerUnitChange(false);
            // The limit 100 becomes 220.5, a factor of 2.205; the value 10 becomes 22.05, asserted
            // as 22.0.
            Assert.Equal(22.0, data.powerIn);
            Assert.Equal(220.5, data.TopLeftMaxValue);
            // The eq partner follows the converted value.
            Assert.Equal(22.0, data.powerOut);

            // Asking for the unit already in use changes nothing.
            data.PowerUnitChange(true);
            Assert.Equal(22.0, data.powerIn);
        }

        [Fact]
        public void UnitButtonMessageConvertsTheCornerValues()
        {
            // The panel's kg/lb button sets Settings.PowerUnit, whose setter sends this message.
            Messenger.Default.Send(false, "Messenge_PowerUnitChange");
            // Messenger.Default.Send calls registered handlers before it returns, so the value 10
            // already reads 22.0. powerOut converts as well, with no eq relation set.
            Assert.Equal("22.0", data.TopLeftValue);
            Assert.Equal(22.0, data.powerOut);
        }
    }
}
