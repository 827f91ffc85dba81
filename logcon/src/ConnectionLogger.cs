/*
 * Declares a stateless class whose only member is a parameterless constructor.
 */
namespace logcon
{
    public class ConnectionLogger
    {
        public ConnectionLogger()
        {
        }
    }
}
