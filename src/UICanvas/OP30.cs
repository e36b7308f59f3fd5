namespace Torrimex.Navsuite.UICanvas
{
    /// <summary>
    /// How the OP30 keypads' keys are mapped onto the program's input.
    /// </summary>
    public static class OP30
    {
        public static OP30MappingEnum OP30Mapping { get; set; }

        /// <summary>
        /// Hands the keypads back as a full mouse, as they are when the program is not running.
        /// </summary>
        public static void FullMouse()
        {
            OP30Mapping = OP30MappingEnum.FullMouse;
        }
    }
}
