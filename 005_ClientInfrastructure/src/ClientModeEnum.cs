namespace Client.Infrastructure
{
    /// <summary>
    /// DESIGN has the value zero, so it is the default mode.
    /// </summary>
    public enum ClientModeEnum
    {
        DESIGN,
        QUATAZA,
        CYSARIO
    }
}
