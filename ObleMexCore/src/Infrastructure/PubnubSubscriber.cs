/*
 * Declares a void callback signature that receives one PubnubMessageResult.
 */
using ObleMex.Core.Infrastructure.Model;

namespace ObleMex.Core.Infrastructure
{
    public delegate void PubnubMessageReceivedEventHandler(PubnubMessageResult message);
}
