using WinPadTrainingApp.Model;
using WinPadTrainingApp.Model.httpDataModel;
using Xunit;

namespace WinPadTrainingApp.Tests
{
    public class PlanGroupRulesTests
    {
        [Fact]
        public void GroupShowsNamePictureAndScheduleOverAmount()
        {
            var group = new PlanGroupListModel();
            group.ConvertHttpDataToPlanGroupViewModel(new HttpPlanGroupItem { pgName = "Legs", planGroupId = 7, coverPicture = "/p.png", planSchedule = 3, planAmount = 4 });
            Assert.Equal(("Legs", 7, "/p.png", "3/4", 75.0), (group.PlanGroupName, group.GroupID, group.GroupIconPath, group.GroupFinishProgress, group.GroupFinishProgressD));
        }
    }
}
