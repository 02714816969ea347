namespace WinPadTrainingApp.Model
{
    public class RegisterAndLoginDataType
    {
        public bool Result { get; set; }
        /// <summary>
        /// The raw JSON of the register or login response.
        /// </summary>
        public string LoginInfo { get; set; }
    }
}
