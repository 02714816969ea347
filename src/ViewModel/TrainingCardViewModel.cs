/*
 * Backs one training card: ModeSN and ModeTag hold its text, while X, Y, ScaleX and ScaleY hold
 * bindable position and scale numbers that this class only stores and announces. Running
 * StartTraining sends the current ModeSN through the MVVM Light default messenger with the
 * "Messenge_EnterTraining" token, so the card itself never starts training. A receiver registered
 * elsewhere for that token acts on it. Every property setter raises a change notification even
 * when the value is unchanged.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;

namespace WinPadTrainingApp.ViewModel
{
    public class TrainingCardViewModel: ViewModelBase
    {
        private String modeSN;
        public String ModeSN
        {
            get { return modeSN; }
            set
            {
                modeSN = value;
                RaisePropertyChanged(() => ModeSN);
            }
        }

        private String modeTag;
        public String ModeTag
        {
            get { return modeTag; }
            set
            {
                modeTag = value;
                RaisePropertyChanged(() => ModeTag);
            }
        }

        /// <summary>
        /// Starts at zero, like Y and both scale values, because the empty constructor sets none of
        /// them.
        /// </summary>
        private double x;

        public double X
        {
            get { return x; }
            set { 
                x = value;
                RaisePropertyChanged(() => X);
            }
        }

        private double y;

        public double Y
        {
            get { return y; }
            set
            {
                y = value;
                RaisePropertyChanged(() => Y);
            }
        }

        private double scaleX;

        public double ScaleX
        {
            get { return scaleX; }
            set
            {
                scaleX = value;
                RaisePropertyChanged(() => ScaleX);
            }
        }

        private double scaleY;

        public double ScaleY
        {
            get { return scaleY; }
            set
            {
                scaleY = value;
                RaisePropertyChanged(() => ScaleY);
            }
        }

        private RelayCommand startTraining;

        public RelayCommand StartTraining
        {
            // Created on first read and then reused; the command has no CanExecute check, so it is
            // always enabled.
            get { return startTraining?? (startTraining = new RelayCommand (()=>ExcuteStartTraining()));}
            set { startTraining = value; }
        }

        private void ExcuteStartTraining()
        {
            // Only recipients registered for String messages with exactly this token receive it.
            // ModeSN is sent as it is at the moment of execution, even if it is null.
            Messenger.Default.Send<String>(ModeSN,"Messenge_EnterTraining");
        }

        public TrainingCardViewModel()
        {

        }


    }
}
