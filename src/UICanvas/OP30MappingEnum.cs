namespace Torrimex.Navsuite.UICanvas
{
    public enum OP30MappingEnum
    {
        FullMouse,
        Cyvario
    }
}
