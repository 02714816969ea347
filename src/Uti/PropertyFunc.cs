namespace WinPadTrainingApp.Uti
{
    public static class PropertyFunc
    {
        /// <summary>
        /// Whether obj has a public property of that exact name.
        /// </summary>
        public static bool ContainProperty(object obj, string propertyName)
        {
            return obj != null && !string.IsNullOrEmpty(propertyName) && obj.GetType().GetProperty(propertyName) != null;
        }
    }
}
