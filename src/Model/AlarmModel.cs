/*
 * Holds an alarm flag and a list of alarm names. Both are plain fields with no change
 * notification, and the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace WinPadTrainingApp.Model
{
    public class AlarmModel
    {

        private bool isAlarm = false;
        private List<string> alarmNames = new List<string>();

        public bool IsAlarm
        {
            get { return isAlarm; }
            set { isAlarm = value; }
        }
        public List<string> AlarmNames
        {
            get { return alarmNames; }
            set { alarmNames = value; }
        }
    }
}
