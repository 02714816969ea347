using System;
using System.IO;
using AutoUpdaterDotNET;
using WinPadTrainingApp.ViewModel;
using Xunit;

namespace WinPadTrainingApp.Tests
{
    public class TargetsAndUpdateTests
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

        [Fact]
        public void UpdateIsOfferedOnlyForANewerVersion()
        {
            string feed = Path.GetTempFileName();
            try
            {
                File.WriteAllText(feed, "<item><version>2.0.0.0</version><url>setup.exe</url><mandatory>false</mandatory></item>");
                UpdateInfoEventArgs args = AutoUpdater.Check(new Uri(feed).AbsoluteUri, new Version(1, 0, 0, 0));
                Assert.Null(args.Error);
                Assert.True(args.IsUpdateAvailable);
                Assert.Equal("2.0.0.0", args.CurrentVersion);
                Assert.False(AutoUpdater.Check(new Uri(feed).AbsoluteUri, new Version(2, 0, 0, 0)).IsUpdateAvailable);
            }
            finally
            {
                File.Delete(feed);
            }
        }
    }
}
