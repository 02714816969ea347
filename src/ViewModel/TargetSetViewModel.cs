/*
 * Backs a target-setting dialog: the constructor creates a fresh TempTargetModel, and
 * SaveTargetCmd records in its SaveData flag whether the user chose to save. The command then sets
 * DialogResult to true on either choice, so the caller reads SaveData to decide what to keep.
 */
using GalaSoft.MvvmLight;
using System;
using WinPadTrainingApp.Model;
using WinPadTrainingApp.Uti;
using System.Windows.Input;
using System.Security;
using WinPadTrainingApp.DAL;

namespace WinPadTrainingApp.ViewModel
{
    public class TargetSetViewModel : ViewModelBase
    {
        private Boolean? dialogResult;

        public Boolean? DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }

        private TempTargetModel tempTarget;

        public TempTargetModel TempTarget
        {
            get { return tempTarget; }
            set
            {
                tempTarget = value;
                RaisePropertyChanged(() => TempTarget);
            }
        }

        public ICommand SaveTargetCmd
        {
            get
            {               
                // A new command object is created on every read of the property.
                return new DelegateCommand(obj =>
                {
                    String cmd = (String)obj;
                    // The parameter must be a string. The comparison ignores case, so "Save" or
                    // "SAVE" sets the flag, while any other text, for example "Cancel", clears it.
                    if (cmd.ToLower() == "save")
                    {
                        tempTarget.SaveData = true;
                    }
                    else
                    {
                        tempTarget.SaveData = false;
                    }
                    DialogResult = true;
                });
            }
        }

        public TargetSetViewModel()
        {
             tempTarget = new TempTargetModel();
        }


    }
}
