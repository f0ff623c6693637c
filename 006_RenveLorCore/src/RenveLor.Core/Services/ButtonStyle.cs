namespace RenveLor.Core.Services
{
    public enum ButtonStyle
    {
        Postive,
        Normal,
    }
}
