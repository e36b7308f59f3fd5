namespace Torrimex.Navsuite.DataCommon
{
    public static class SoftwareVersionHelper
    {
        /// <summary>
        /// The version of the program assembly.
        /// </summary>
        public static string SoftwareVersion
        {
            get { return typeof(SoftwareVersionHelper).Assembly.GetName().Version.ToString(); }
        }
    }
}
