/*
 * Checks that TargetSetViewModel's SaveTargetCmd marks the temporary targets as kept and sets
 * DialogResult for "Save", while "cancel" clears that mark.
 */
using System;
using WinPadTrainingApp.ViewModel;
using Xunit;

namespace WinPadTrainingApp.Tests
{
    public class TargetSetTests
    {
        [Fact]
        public void OnlySaveKeepsTheTargets()
        {
            var model = new TargetSetViewModel();
            model.SaveTargetCmd.Execute("Save");
            Assert.True(model.TempTarget.SaveData);
            Assert.True(model.DialogResult);
            model.SaveTargetCmd.Execute("cancel");
            Assert.False(model.TempTarget.SaveData);
        }
    }
}
