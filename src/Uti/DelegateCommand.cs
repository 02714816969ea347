using GalaSoft.MvvmLight.Command;
using System;

namespace WinPadTrainingApp.Uti
{
    /// <summary>
    /// An ICommand over an Action&lt;object&gt;; the action is kept alive with the command.
    /// </summary>
    public class DelegateCommand : RelayCommand<object>
    {
        public DelegateCommand(Action<object> execute) : base(execute, true)
        {
        }
    }
}
