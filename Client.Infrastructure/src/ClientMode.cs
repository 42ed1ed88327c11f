/*
 * Enumerates three client mode values: DESIGN, QUATAZA and CYSARIO.
 */
namespace Client.Infrastructure
{
    public enum ClientMode
    {
        DESIGN,
        QUATAZA,
        CYSARIO
    }
}
