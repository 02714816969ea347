/*
 * Holds a TrainingModeTpye enum whose only member is None, valued zero.
 */
namespace WinPadTrainingApp
{
    public class CommonParameter
    {
        public enum TrainingModeTpye { None = 0 }
    }
}
